/*
 * Declares one logging call per analytics event, grouped by area: GDK recovery, lobby view, asset
 * bundle loading for games and for the common and lobby bundles, and general app, Facebook,
 * catalogue, upsell and payment resumption events. Each call takes only the values its event
 * needs, such as a game id, an error string or a location.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Analytics
{
    public interface IAnalyticsModel : IModel
    {
        // gdk recovery
        void LogGDKRecoveryStatus(int status);

        // lobby view events
        void LogAudioToggled(bool isEnabled);
        void LogNotificationsToggled(bool isEnabled);
        void LogFayeLoaded();
        void LogFayeConnectionError();
        void LogLobbyReady();
        void LogCloseApplication();
        void LogDeclineCloseApplication();

        // xl game asset bundles events
        void LogAssetsGameStarted(int internalGameId);
        void LogAssetsGameCompleted(int internalGameId);
        void LogAssetsGameFailed(int internalGameId);

        // xl common asset bundle events
        void LogAssetsCommonStarted();
        void LogAssetsCommonCompleted();
        /// <summary>
        /// Only the common bundle failure takes an error string; the game and lobby failures pass
        /// none.
        /// </summary>
        void LogAssetsCommonFailed(string error);

        // xl lobby asset bundle events
        void LogAssetsLobbyStarted();
        void LogAssetsLobbyCompleted();
        void LogAssetsLobbyFailed();

        // Common Events
        void LogLobbyLoaded();
        void LogApplicationRunning();
        void LogFbConnectMergeComplete();
        void LogFBConnectClicked();
        void LogFacebookConnectPopupShown();
        void LogJackpotNotificationClosed();

        // Implemented proposed events
        void LogCategorySelected(string location, int position);
        /// <summary>
        /// This call takes the internal game id as a string, while the asset game calls take it as
        /// an int.
        /// </summary>
        void LogCabinetSelected(string internalGameId);
        void LogIntercomHistoryOpen();
        void LogLobbyIconReady(string iconType);
        void LogGameWrapperLoadingCompleted(int gameId);
        void LogApplicationBackgrounded();
        void LogApplicationForegrounded();
        void LogTransition(string fromLocation, string toLocation);
        void LogCalogueOpen(string catalogueId);
        void LogCalogueClosed(string catalogueId);
        void LogUpsellWheelBought();
        void LogUpsellWheelCancelled();
        void LogUpsellTriggered();
        void LogPaymentResumptionStarted();
        void LogPaymentResumptionPopupShown();
    }
}
