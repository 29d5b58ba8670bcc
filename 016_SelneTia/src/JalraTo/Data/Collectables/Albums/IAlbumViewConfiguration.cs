using System.Collections.Generic;
using SelneTia.JalraTo.Data.Assets;

namespace SelneTia.JalraTo.Data.Collectables.Albums
{
    /// <summary>
    /// An album's look: the images of its set tiles.
    /// </summary>
    public interface IAlbumViewConfiguration : IAssetUrlCollection
    {
        IEnumerable<string> SetImageAssetPaths { get; }
        IEnumerable<ISetTileImage> SetTileImages { get; }
    }

    /// <summary>
    /// The background and foreground image of one set tile, by the set's asset id.
    /// </summary>
    public interface ISetTileImage
    {
        int AssetId { get; }
        IEnumerable<string> AssetPaths { get; }
        string ImageAssetPath { get; }
        string ForegroundImageAssetPath { get; }
    }
}
