/*
 * Turns named client occurrences into analytics events. Each public method asks the inherited
 * CreateDefaultEvent for an event with a fixed event name, optionally fills the ItemType label and
 * ItemId value, and passes the result to the inherited LogEvent. The class holds no state of its
 * own, so calls can come in any order from any model that resolves IAnalyticsModel through the
 * locator. ApplicationModel uses it this way for close, background and foreground events. ItemId
 * always carries text: integers go through ToString, booleans become "1" or "0", and string
 * arguments pass through unchanged.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Mvp.Models.Wallet;
using SelneTia.Framework.Utilities.DataRouting;
using SelneTia.Framework.Mvp.Models.User;
using SelneTia.Framework.Mvp.Models.Application;

namespace SelneTia.Framework.Mvp.Models.Analytics
{
    /// <summary>
    /// The string literals here are the event names that reach LogEvent, so renaming a method
    /// changes nothing reported, but editing a literal changes the event that is logged.
    /// </summary>
    public class AnalyticsModel : AbstractAnalyticsModel, IAnalyticsModel
    {
        public AnalyticsModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel)
            : base(modelLocator, router, errorModel)
        {
        }

        public void LogGDKRecoveryStatus(int status)
        {
            // For example, LogGDKRecoveryStatus(2) logs gdk_recovery_status with ItemType "status"
            // and ItemId "2".
            var eventData = CreateDefaultEvent("gdk_recovery_status");

            eventData.ItemType = "status";
            eventData.ItemId = status.ToString();

            LogEvent(eventData);
        }

        public void LogAudioToggled(bool isEnabled)
        {
            var eventData = CreateDefaultEvent("audio");

            eventData.ItemType = "enabled";
            // True is sent as "1" and false as "0", the same encoding LogNotificationsToggled
            // uses, so both toggles read alike.
            eventData.ItemId = isEnabled ? "1" : "0";

            LogEvent(eventData);
        }

        public void LogNotificationsToggled(bool isEnabled)
        {
            var eventData = CreateDefaultEvent("notifications");

            eventData.ItemType = "enabled";
            eventData.ItemId = isEnabled ? "1" : "0";

            LogEvent(eventData);
        }

        /// <summary>
        /// Name-only events set no ItemType or ItemId, so those keep whatever CreateDefaultEvent
        /// gave them.
        /// </summary>
        public void LogFayeLoaded()
        {
            var eventData = CreateDefaultEvent("faye_loaded");

            LogEvent(eventData);
        }

        public void LogFayeConnectionError()
        {
            var eventData = CreateDefaultEvent("faye_failed");

            LogEvent(eventData);
        }

        public void LogLobbyReady()
        {
            var eventData = CreateDefaultEvent("lobby_ready");

            LogEvent(eventData);
        }

        public void LogCloseApplication()
        {
            var eventData = CreateDefaultEvent("close_confirmation_accept");

            LogEvent(eventData);
        }

        public void LogDeclineCloseApplication()
        {
            var eventData = CreateDefaultEvent("close_confirmation_decline");

            LogEvent(eventData);
        }

        public void LogAssetsGameStarted(int internalGameId)
        {
            var eventData = CreateDefaultEvent("assets_game_started");

            eventData.ItemType = "game";
            // The started, completed and failed asset events all use the "game" label with the
            // integer id, so the three can be matched per game.
            eventData.ItemId = internalGameId.ToString();

            LogEvent(eventData);
        }

        public void LogAssetsGameCompleted(int internalGameId)
        {
            var eventData = CreateDefaultEvent("assets_game_completed");

            eventData.ItemType = "game";
            eventData.ItemId = internalGameId.ToString();

            LogEvent(eventData);
        }

        public void LogAssetsGameFailed(int internalGameId)
        {
            var eventData = CreateDefaultEvent("assets_game_failed");

            eventData.ItemType = "game";
            eventData.ItemId = internalGameId.ToString();

            LogEvent(eventData);
        }

        public void LogAssetsCommonStarted()
        {
            var eventData = CreateDefaultEvent("assets_common_started");

            LogEvent(eventData);
        }

        public void LogAssetsCommonCompleted()
        {
            var eventData = CreateDefaultEvent("assets_common_completed");

            LogEvent(eventData);
        }

        public void LogAssetsCommonFailed(string error)
        {
            var eventData = CreateDefaultEvent("assets_common_failed");

            eventData.ItemType = "error";
            // The error text becomes ItemId as given, including null or empty strings.
            eventData.ItemId = error;

            LogEvent(eventData);
        }

        public void LogAssetsLobbyStarted()
        {
            var eventData = CreateDefaultEvent("assets_lobby_started");

            LogEvent(eventData);
        }

        public void LogAssetsLobbyCompleted()
        {
            var eventData = CreateDefaultEvent("assets_lobby_completed");

            LogEvent(eventData);
        }

        public void LogAssetsLobbyFailed()
        {
            var eventData = CreateDefaultEvent("assets_lobby_failed");

            LogEvent(eventData);
        }

        public void LogLobbyLoaded()
        {
            var eventData = CreateDefaultEvent("lobby_loaded");

            LogEvent(eventData);
        }

        public void LogApplicationRunning()
        {
            // The logged name is lobby_flash_running, not a name derived from the method, so
            // reports must be searched under that literal.
            var eventData = CreateDefaultEvent("lobby_flash_running");

            LogEvent(eventData);
        }

        public void LogFbConnectMergeComplete()
        {
            var eventData = CreateDefaultEvent("fb_connect_merge_complete");

            LogEvent(eventData);
        }

        public void LogFBConnectClicked()
        {
            var eventData = CreateDefaultEvent("fb_connect_clicked");

            LogEvent(eventData);
        }

        public void LogFacebookConnectPopupShown()
        {
            var eventData = CreateDefaultEvent("fb_connect_popup_shown");

            LogEvent(eventData);
        }

        public void LogJackpotNotificationClosed()
        {
            var eventData = CreateDefaultEvent("jackpot_notification_closed");

            LogEvent(eventData);
        }

        public void LogCategorySelected(string location, int position)
        {
            // Unlike most methods here, this one passes the caller's location to
            // CreateDefaultEvent as a second argument; the tab position becomes the item, so
            // position 0 gives ItemId "0".
            var eventData = CreateDefaultEvent("tab_selected", location);

            eventData.ItemType = "position";
            eventData.ItemId = position.ToString();

            LogEvent(eventData);
        }

        public void LogCabinetSelected(string internalGameId)
        {
            var eventData = CreateDefaultEvent("cabinet_clicked");

            eventData.ItemType = "game";
            // The game id arrives as a string and is sent as given, whereas the asset and wrapper
            // events take an int and convert it.
            eventData.ItemId = internalGameId;

            LogEvent(eventData);
        }

        public void LogIntercomHistoryOpen()
        {
            var eventData = CreateDefaultEvent("intercom_history_open");

            LogEvent(eventData);
        }

        public void LogLobbyIconReady(string iconType)
        {
            var eventData = CreateDefaultEvent("lobby_icon_ready");

            eventData.ItemType = "icon_type";
            eventData.ItemId = iconType;

            LogEvent(eventData);
        }

        public void LogGameWrapperLoadingCompleted(int gameId)
        {
            var eventData = CreateDefaultEvent("wrapper_loading_completed");

            eventData.ItemType = "game";
            eventData.ItemId = gameId.ToString();

            LogEvent(eventData);
        }

        public void LogApplicationBackgrounded()
        {
            var eventData = CreateDefaultEvent("app_backgrounded");

            LogEvent(eventData);
        }

        public void LogApplicationForegrounded()
        {
            var eventData = CreateDefaultEvent("app_foregrounded");

            LogEvent(eventData);
        }

        public void LogTransition(string fromLocation, string toLocation)
        {
            // The destination goes to CreateDefaultEvent and the origin into ItemId. For example,
            // LogTransition("Shop", "Lobby") logs transition for Lobby with previous_location
            // "Shop".
            var eventData = CreateDefaultEvent("transition", toLocation);

            eventData.ItemType = "previous_location";
            eventData.ItemId = fromLocation;

            LogEvent(eventData);
        }

        public void LogCalogueOpen(string catalogueId)
        {
            var eventData = CreateDefaultEvent("catalogue_open");

            eventData.ItemType = "catalogue";
            // The open and closed events share the "catalogue" label, so a pair can be joined on
            // the catalogue id.
            eventData.ItemId = catalogueId;

            LogEvent(eventData);
        }

        public void LogCalogueClosed(string catalogueId)
        {
            var eventData = CreateDefaultEvent("catalogue_closed");

            eventData.ItemType = "catalogue";
            eventData.ItemId = catalogueId;

            LogEvent(eventData);
        }

        public void LogUpsellWheelBought()
        {
            var eventData = CreateDefaultEvent("upsell_wheel_bought");

            LogEvent(eventData);
        }

        public void LogUpsellWheelCancelled()
        {
            var eventData = CreateDefaultEvent("upsell_wheel_cancelled");

            LogEvent(eventData);
        }

        public void LogUpsellTriggered()
        {
            // This is logged as a spin button click rather than under a separate trigger event
            // name.
            var eventData = CreateDefaultEvent("upsell_wheel_spin_button_clicked");

            LogEvent(eventData);
        }

        public void LogPaymentResumptionStarted()
        {
            var eventData = CreateDefaultEvent("resumption_started");

            LogEvent(eventData);
        }

        public void LogPaymentResumptionPopupShown()
        {
            var eventData = CreateDefaultEvent("resumption_popup_shown");

            LogEvent(eventData);
        }
    }
}
