/*
 * Analytics model that adds typed logging calls to the base analytics model for the lobby, game
 * tile downloads, asset loading, missions, collectables and trading. Most download flows come as
 * started, completed, failed and sometimes aborted calls about the same subject, so a caller
 * reports each stage against one album, set, box tier or id string. Two sub-objects handle
 * download reporting for the carousel and for tiles.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Collectables;
using ISeason = SelneTia.CyleBex.Domains.Collectables.ISeason;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Analytics;

namespace SelneTia.JalraTo.Mvp.Models.Analytics
{
    public interface ICashmanAnalyticsModel : IAnalyticsModel, IModel
    {
        /// <summary>
        /// Takes per-game tile load results for the carousel and raises an event that lists failed
        /// downloads to restart.
        /// </summary>
        IDownloadCarouselAnalytics DownloadCarouselAnalytics { get; }
        IDownloadTilesAnalytics DownloadTilesAnalytics { get; }

        void LogSpecialOfferExpired(string crmItemOfferId);
        void LogFacebookConnectPopupShown();
        void LogCatalogClosed(string catalogueId);
        void LogRetryPolicyFailed(string message);

        /// <summary>
        /// Game ids are passed as one string and not as a collection, and the tile download calls
        /// below do the same.
        /// </summary>
        void LogAllGameTilesDownloadStarted(string gameIds);
        void LogAllGameTilesDownloadCompleted(string gameIds);

        void LogGameTilesDownloadStarted(string gameIds);
        void LogGameTilesDownloadCompleted(string gameIds);
        void LogGameTilesDownloadAborted(string gamesIds);
        void LogGameTilesDownloadFailed(string gamesIds);

        /// <summary>
        /// Lobby asset loading, failure and downloading, and common asset downloading, are each
        /// logged by a separate call.
        /// </summary>
        void LogAssetsLobbyLoading();
        void LogAssetsLobbyFailed(string error);
        void LogAssetsLobbyDownloading();
        void LogAssetsCommonDownloading();

        /// <summary>
        /// A lobby load is logged as started, then as completed or failed.
        /// </summary>
        void LogLobbyLoadedStarted();
        void LogLobbyLoadedCompleted();
        void LogLobbyLoadedFailed();

        void LogLobbyLaunched();
        void LogTabSelected(GameCategory category);

        void LogGameLeft();
        void LogMissionRewardCollectFailed(IEnumerable<IReward> rewards);

        void LogCollectablesButtonClicked(ISeason season);
        void LogCollectablesViewOpened(ISeason season, IAlbum album);
        void LogCollectablesViewClosed(ISeason season, IAlbum album);

        void LogCollectablesAssetAssetsDownloadStarted(IAlbum album);
        void LogCollectablesAssetAssetsDownloadFailed(IAlbum album);
        void LogCollectablesAssetAssetsDownloadAborted(IAlbum album);
        void LogCollectablesAssetAssetsDownloadCompleted(IAlbum album);

        void LogCollectablesSetViewClicked(ISet set, IAlbum album);
        void LogCollectablesSetViewOpened(ISet set, IAlbum album);
        void LogCollectablesSetViewClosed(ISet set, IAlbum album);

        void LogCollectablesInventoryOpened(IAlbum album);
        void LogCollectablesInventoryClosed(IAlbum album);

        /// <summary>
        /// Started takes the inventory count as an int; completed takes the duplicate count and new
        /// balance as longs; both take the location where the opening began.
        /// </summary>
        void LogCollectablesBoxOpenStarted(IBoxTier boxTier, int inventoryCount, CollectablesOpenBoxLocationType locationType);
        void LogCollectablesBoxOpenCompleted(IBoxTier boxTier, long countDuplicateBalances, long newBalance, CollectablesOpenBoxLocationType locationType);

        void LogCollectablesSetDownloadStarted(ISet set);
        void LogCollectablesSetDownloadFailed(ISet set);
        void LogCollectablesSetDownloadCompleted(ISet set);

        void LogCollectablesAlbumDownloadStarted(IAlbum album);
        void LogCollectablesAlbumDownloadFailed(IAlbum album);
        void LogCollectablesAlbumDownloadCompleted(IAlbum album);

        void LogCollectablesBoxDownloadStarted();
        void LogCollectablesBoxDownloadFailed();
        void LogCollectablesBoxDownloadCompleted();

        void LogCollectablesBoxContentsDownloadStarted(IBoxTier boxTier);
        void LogCollectablesBoxContentsDownloadFailed(IBoxTier boxTier);
        void LogCollectablesBoxContentsDownloadCompleted(IBoxTier boxTier);

        /// <summary>
        /// Opened and closed take the same three values: the duplicate balance as a long, and the
        /// album id and next duplicate time stamp as ints.
        /// </summary>
        void LogTradeViewOpened(long duplicateBalance, int albumId, int nextDuplicateTimeStamp);
        void LogTradeViewClosed(long duplicateBalance, int albumId, int nextDuplicateTimeStamp);

        /// <summary>
        /// The resolution is logged as a string that is already formatted.
        /// </summary>
        void LogDeviceResolution(string deviceResolution);
    }
}
