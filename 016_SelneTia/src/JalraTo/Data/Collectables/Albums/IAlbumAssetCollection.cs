using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Views.Collectables;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Collectables;
using UnityEngine;

namespace SelneTia.JalraTo.Data.Collectables.Albums
{
    /// <summary>
    /// The loaded set tile sprites of an album.
    /// </summary>
    public interface IAlbumAssetCollection
    {
        IEnumerable<Sprite> AlbumSetTiles { get; }
        IPromise LoadAssetCollection();
        Sprite GetSpriteForSet(ISet set, SetImageType type);
    }
}
