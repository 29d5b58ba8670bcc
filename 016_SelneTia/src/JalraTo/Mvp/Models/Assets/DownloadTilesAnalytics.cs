/*
 * Turns asset bundle download callbacks into game tile analytics events. Each callback first drops
 * bundles that the AssetBundleInventory does not mark as non-embedded game tiles. It then works on
 * a private DownLoadGameTileCollection. A start adds a tile and logs once per sprite sheet, and a
 * completion marks the tile and logs when the collection reports the sheet finished. An abort or
 * failure logs and removes the bundle. A bundle must be started before it completes, and must not
 * be started twice while tracked, since the collection throws in both cases.
 */
using System;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.Mvp.Models.Game;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    internal class DownloadTilesAnalytics : IDownloadTilesAnalytics
    {
        #region Private Variables

        private readonly ICashmanGameModel _gameModel;
        private readonly ICashmanAnalyticsModel _analyticsModel;
        private readonly IDownloadGameTileCollection _downLoadGameTileCollection;

        #endregion

        #region Constructors

        public DownloadTilesAnalytics(ICashmanGameModel gameModel, ICashmanAnalyticsModel analyticsModel)
        {
            _gameModel = gameModel;
            _analyticsModel = analyticsModel;
            _downLoadGameTileCollection = new DownLoadGameTileCollection();
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// Reads the singleton on every access rather than caching it.
        /// </summary>
        private AssetBundleInventory BundleInventory { get { return AssetBundleInventory.Instance; } }

        #endregion

        #region Public Methods
        public void Clear()
        {
            _downLoadGameTileCollection.Clear();
        }

        
        #endregion

        #region Private Methods

        private bool IsEmeddedAsset(string spriteSheetName)
        {
            return BundleInventory.IsAssetMarkedAsEmbedded(spriteSheetName);
        }
        private bool IsDownloadedGameTile(string bundleName)
        {
            AssetBundleDownloadInfo downloadInfo = BundleInventory.GetItem(bundleName);
            if ( downloadInfo.IsGameTileAssetBundle == false || downloadInfo.IsEmbedded == true )
            {
                return false;
            }
            return true;
        }
        #endregion
        public void OnDownloadStarted(string bundleName)
        {
            if (!IsDownloadedGameTile(bundleName)) return;

            AssetBundleDownloadInfo info = BundleInventory.GetItem(bundleName);

            var downLoadGameTile = new DownloadGameTile(_gameModel, info);
            _downLoadGameTileCollection.Add(downLoadGameTile);
            // A count of 1 means this is the first bundle seen for the sprite sheet, so later
            // bundles of the same sheet log nothing.
            if (_downLoadGameTileCollection.Count(downLoadGameTile.SpriteSheetName) == 1)
            {
                // A total of 1 means the collection was empty before this Add, for example right
                // after construction or Clear, so the overall start is logged with this tile's
                // ids.
                if (_downLoadGameTileCollection.Count() == 1)
                {
                    _analyticsModel.LogAllGameTilesDownloadStarted(downLoadGameTile.GameIds);
                }
                _analyticsModel.LogGameTilesDownloadStarted(downLoadGameTile.GameIds);
            }
        }

        public void OnDownloadCompleted(string bundleName)
        {
            if (!IsDownloadedGameTile(bundleName)) return;

            AssetBundleDownloadInfo info = BundleInventory.GetItem(bundleName);

            _downLoadGameTileCollection.SetDownloadGameTile(bundleName);
            // Non-null only when this completion brings the sheet's downloaded bundles to exactly
            // the collection's threshold.
            IDownloadGameTile tile = _downLoadGameTileCollection.IsGameTileDownloaded(info.GameSpriteSheetName);
            if (tile != null)
            {
                _analyticsModel.LogGameTilesDownloadCompleted(tile.GameIds);
            }

        }

        public void OnDownloadAborted(string bundleName)
        {
            Internal_AbortOrFailedDownloadedGameTile(bundleName);
        }

        public void OnDownloadFailed(string bundleName)
        {
            Internal_AbortOrFailedDownloadedGameTile(bundleName);
        }
        private void Internal_AbortOrFailedDownloadedGameTile(string bundleName)
        {
            if (!IsDownloadedGameTile(bundleName)) return;

            AssetBundleDownloadInfo info = BundleInventory.GetItem(bundleName);

            // Looked up before the removal below, so the failing bundle itself can supply the ids
            // when it is the only tile for its sheet.
            IDownloadGameTile[] tiles = _downLoadGameTileCollection.GetItemsWithSpriteSheetName(info.GameSpriteSheetName);
            if (tiles.Length>0)
            {
                _analyticsModel.LogGameTilesDownloadFailed(tiles[0].GameIds);
            }
            _downLoadGameTileCollection.Remove(bundleName);
        }

    }
}
