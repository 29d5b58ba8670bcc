/*
 * One downloadable game tile: its bundle, sprite sheet and game ids string, with a downloaded flag
 * that can be set.
 */
namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    public interface IDownloadGameTile
    {
        string BundleName { get; }
        string SpriteSheetName { get; }
        string GameIds { get; }
        bool IsDownloaded { get; set; }
    }
}
