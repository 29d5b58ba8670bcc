/*
 * Collection of game tiles, exposed read-only through Items and changed through Add, Remove and
 * Clear; tiles are found by bundle name or by sprite sheet name.
 */
namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    public interface IDownloadGameTileCollection
    {
        System.Collections.ObjectModel.ReadOnlyCollection<IDownloadGameTile> Items { get; }

        void Add(IDownloadGameTile downloadGameTile);

        int Count();
        int Count(string spriteSheetName);

        bool Contains(string bundleName);

        void Clear();

        void Remove(IDownloadGameTile downloadGameTile);

        void Remove(string bundleName);

        void SetDownloadGameTile(string bundleName);

        /// <summary>
        /// Despite its Is prefix, this returns a tile and not a bool.
        /// </summary>
        IDownloadGameTile IsGameTileDownloaded(string spriteSheetName);

        IDownloadGameTile[] GetItemsWithSpriteSheetName(string spriteSheetName);
    }
}
