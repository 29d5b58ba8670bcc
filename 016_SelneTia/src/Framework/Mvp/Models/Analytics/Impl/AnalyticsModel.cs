/*
 * Turns app, lobby, asset-download, account, catalogue and upsell actions into analytics events.
 * Each Log method takes a default event from the base class, which already carries the wallet's
 * server balance as its "balance" argument. The method then fills in ActionType and sometimes
 * ItemType, ItemId or Location, and hands the event to LogEvent for sending. LobbyReadySent and
 * LobbyIconReadySent record that their event has gone out. IsDownloadingLobbyAssets pairs each
 * lobby asset start with a single completion or failure. Reset clears all three flags.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Analytics.Impl
{
	public class AnalyticsModel : AbstractAnalyticsModel, IModel
	{
		public AnalyticsModel()
		{

		}

		/// <summary>
		/// Set only by LogLobbyReady and cleared by Reset. This class sets it but never reads it,
		/// so every LogLobbyReady call sends the event again.
		/// </summary>
		public bool LobbyReadySent { get; protected set; }
		public bool LobbyIconReadySent { get; protected set; }
		
		/// <summary>
		/// True from an accepted assets_lobby_started until the next assets_lobby_completed or
		/// assets_lobby_failed. The three lobby asset methods use it as a gate.
		/// </summary>
		public bool IsDownloadingLobbyAssets { get; protected set; }

		/// <summary>
		/// Resets the model.
		/// </summary>
		public override void Reset()
		{
			// Clears the base model's state first, then this model's three flags.
			base.Reset();

			LobbyReadySent = false;
			LobbyIconReadySent = false;

			IsDownloadingLobbyAssets = false;
		}

		/// <summary>
		/// Logs a GDK recovery event.
		/// </summary>
		/// <param name="status">status code</param>
		/// <param name="internalGameName">internal game name</param>
		public void LogGDKRecoveryStatus(int status, string internalGameName)
		{
			var evt = CreateDefaultEvent();
			evt.ItemType = "status";
			// The status is sent as its decimal text, so status 3 becomes ItemId "3".
			evt.ItemId = status.ToString();
			evt.ActionType = "gdk_recovery_status";
			// Unlike most methods here, this one also sets Location, using it for the game name.
			evt.Location = internalGameName;
			LogEvent(evt);
		}

		/// <summary>
		/// Logs an audio toggle event.
		/// </summary>
		/// <param name="isEnabled">whether audio is enabled/disabled</param>
		public void LogAudioToggled(bool isEnabled)
		{
			var evt = CreateDefaultEvent();
			evt.ItemType = "enabled";
			// The boolean is encoded as a string: true gives "1" and false gives "0".
			evt.ItemId = isEnabled ? "1" : "0";
			evt.ActionType = "audio";
			LogEvent(evt);
		}

		/// <summary>
		/// Logs an notification toggle event.
		/// </summary>
		/// <param name="isEnabled">whether notifications are enabled/disabled</param>
		public void LogNotificationsToggled(bool isEnabled)
		{
			var evt = CreateDefaultEvent();
			evt.ItemType = "enabled";
			evt.ItemId = isEnabled ? "1" : "0";
			evt.ActionType = "notifications";
			LogEvent(evt);
		}

		/// <summary>
		/// Events like this set only ActionType on top of the balance defaults, with no ItemType or
		/// ItemId.
		/// </summary>
		public void LogFayeLoaded()
		{
			var evt = CreateDefaultEvent();

			evt.ActionType = "faye_loaded";

			LogEvent(evt);
		}

		public void LogFayeConnectionError()
		{
			var evt = CreateDefaultEvent();

			evt.ActionType = "faye_failed";

			LogEvent(evt);
		}

		public void LogLobbyReady()
		{
			var evt = CreateDefaultEvent();

			evt.ActionType = "lobby_ready";

			LogEvent(evt);

			// The flag is set after LogEvent returns, so it stays false if sending throws.
			LobbyReadySent = true;
		}

		public void LogCloseApplication()
		{
			var evt = CreateDefaultEvent();

			evt.ActionType = "close_confirmation_accept";

			LogEvent(evt);
		}

		public void LogDeclineCloseApplication()
		{
			var evt = CreateDefaultEvent();

			evt.ActionType = "close_confirmation_decline";

			LogEvent(evt);
		}

		public void LogAssetsGameStarted(int gameId)
		{
			var evt = CreateDefaultEvent();

			evt.ItemType = "game";
			// The game id is sent as text, so gameId 42 becomes ItemId "42".
			evt.ItemId = gameId.ToString();
			evt.ActionType = "assets_game_started";

			LogEvent(evt);
		}

		public void LogAssetsGameCompleted(int gameId)
		{
			var evt = CreateDefaultEvent();

			evt.ItemType = "game";
			evt.ItemId = gameId.ToString();
			evt.ActionType = "assets_game_completed";

			LogEvent(evt);
		}

		public void LogAssetsGameFailed(int gameId)
		{
			var evt = CreateDefaultEvent();

			evt.ItemType = "game";
			evt.ItemId = gameId.ToString();
			evt.ActionType = "assets_game_failed";

			LogEvent(evt);
		}

		public void LogAssetsCommonStarted()
		{
			var evt = CreateDefaultEvent();

			evt.ActionType = "assets_common_started";

			LogEvent(evt);
		}

		public void LogAssetsCommonCompleted()
		{
			var evt = CreateDefaultEvent();

			evt.ActionType = "assets_common_completed";

			LogEvent(evt);
		}

		public void LogAssetsCommonFailed(string error)
		{
			var evt = CreateDefaultEvent();

			evt.ItemType = "error";
			evt.ItemId = error;
			evt.ActionType = "assets_common_failed";

			LogEvent(evt);
		}

		public void LogAssetsLobbyStarted()
		{
			// Nothing to do
			if (IsDownloadingLobbyAssets)
			{
				// A start that arrives while a download is already marked in progress sends
				// nothing. Repeated starts therefore produce a single assets_lobby_started.
				return;
			}

			// The flag is raised before the event is built, so the next start is blocked from here
			// on.
			IsDownloadingLobbyAssets = true;
			var evt = CreateDefaultEvent();
			evt.ActionType = "assets_lobby_started";
			LogEvent(evt);
		}

		public void LogAssetsLobbyCompleted()
		{
			// Nothing to do
			if (!IsDownloadingLobbyAssets)
			{
				// A completion with no accepted start is dropped. For example, the calls Started,
				// Started, Completed, Completed send one started event and one completed event.
				return;
			}

			// Clearing the flag ends the download, so the next LogAssetsLobbyStarted is accepted
			// again.
			IsDownloadingLobbyAssets = false;
			var evt = CreateDefaultEvent();
			evt.ActionType = "assets_lobby_completed";
			LogEvent(evt);
		}

		public void LogAssetsLobbyFailed(string error)
		{
			// Nothing to do
			if (!IsDownloadingLobbyAssets)
			{
				// A failure counts only while a download is in progress. Like a completion, it
				// also ends that download.
				return;
			}

			// Cleared before sending, so a later completion for the same download is ignored.
			IsDownloadingLobbyAssets = false;
			var evt = CreateDefaultEvent();
			evt.ItemType = "error";
			evt.ItemId = error;
			evt.ActionType = "assets_lobby_failed";
			LogEvent(evt);
		}

		public void LogLobbyLoaded()
		{
			var evt = CreateDefaultEvent();

			evt.ActionType = "lobby_loaded";

			LogEvent(evt);
		}

		public void LogApplicationRunning()
		{
			var evt = CreateDefaultEvent();

			evt.ActionType = "lobby_flash_running";

			LogEvent(evt);
		}

		public void LogFbConnectMergeComplete()
		{
			var evt = CreateDefaultEvent();

			evt.ActionType = "fb_connect_merge_complete";

			LogEvent(evt);
		}

		public void LogFBConnectClicked()
		{
			var evt = CreateDefaultEvent();

			evt.ActionType = "fb_connect_clicked";

			LogEvent(evt);
		}

		public void LogFBLogoutClicked()
		{
			var evt = CreateDefaultEvent();

			evt.ActionType = "fb_logout_clicked";

			LogEvent(evt);
		}

		public void LogFacebookShare(string eventType)
		{
			var evt = CreateDefaultEvent();

			// The caller's share type goes into ItemType, and no ItemId is set.
			evt.ItemType = eventType;

			evt.ActionType = "fb_share";

			LogEvent(evt);
		}

		public void LogJackpotNotificationClosed()
		{
			var evt = CreateDefaultEvent();

			evt.ActionType = "jackpot_notification_closed";

			LogEvent(evt);
		}

		public void LogCategorySelected(int position)
		{
			var evt = CreateDefaultEvent();

			evt.ItemType = "position";
			// The tab position is sent as text, for example 0 becomes "0".
			evt.ItemId = position.ToString();
			evt.ActionType = "tab_selected";

			LogEvent(evt);
		}

		public void LogCabinetSelected(int internalGameId)
		{
			var evt = CreateDefaultEvent();

			evt.ItemType = "game";
			evt.ItemId = internalGameId.ToString();
			evt.ActionType = "cabinet_clicked";

			LogEvent(evt);
		}

		public void LogIntercomHistoryOpen()
		{
			var evt = CreateDefaultEvent();

			evt.ActionType = "intercom_history_open";

			LogEvent(evt);
		}

		public void LogLobbyIconReady(string iconType)
		{
			var evt = CreateDefaultEvent();

			evt.ItemType = "icon_type";
			evt.ItemId = iconType;
			evt.ActionType = "lobby_icon_ready";

			LogEvent(evt);

			// Set after the event is sent, the same way LobbyReadySent is.
			LobbyIconReadySent = true;
		}

		public void LogGameWrapperLoadingCompleted(int gameId)
		{
			var evt = CreateDefaultEvent();
			evt.ItemType = "game";
			evt.ItemId = gameId.ToString();
			evt.ActionType = "wrapper_loading_completed";
			LogEvent(evt);
		}

		public void LogApplicationBackgrounded()
	    {
	        var evt = CreateDefaultEvent();
	        evt.ActionType = "app_backgrounded";
	        LogEvent(evt);
	    }

		public void LogApplicationForegrounded()
	    {
	        var evt = CreateDefaultEvent();
	        evt.ActionType = "app_foregrounded";
	        LogEvent(evt);
	    }

		public void LogTransition(string fromLocation, string toLocation)
	    {
	        var evt = CreateDefaultEvent();
	        evt.ItemType = "previous_location";
			// The previous location goes into ItemId and the destination into Location. For
			// example, a move from "lobby" to "game" gives ItemId "lobby" and Location "game".
			evt.ItemId = fromLocation;
	        evt.ActionType = "transition";
	        evt.Location = toLocation;
	        LogEvent(evt);
	    }

		public void LogDailyWheelShown()
		{
			var evt = CreateDefaultEvent();
			evt.ActionType = "daily_wheel_shown";
			LogEvent(evt);
		}

		public void LogDailyWheelComplete()
		{
			var evt = CreateDefaultEvent();
			evt.ActionType = "daily_wheel_complete";
			LogEvent(evt);
		}

		public void LogFeedbackFormOpened(string source)
		{
			var evt = CreateDefaultEvent();
			evt.ItemType = "source";
			evt.ItemId = source;
			evt.ActionType = "feedback_form_open";
			LogEvent(evt);
		}

		public void LogUserAccountDuplicated(string airApiToken)
		{
			var evt = CreateDefaultEvent();
			evt.ItemType = "air_api_token";
			// The token is passed into ItemId as given, with no change.
			evt.ItemId = airApiToken;
			evt.ActionType = "unity_account_dupe";
			LogEvent(evt);
		}

		public void LogHandledErrorShown(string errorId)
		{
			var evt = CreateDefaultEvent();
			evt.ItemType = "error";
			evt.ItemId = errorId;
			evt.ActionType = "error_popup_shown";
			LogEvent(evt);
		}

		public void LogCatalogOpened(string catalogueId)
		{
			var evt = CreateDefaultEvent();
			evt.ItemType = "catalogue";
			evt.ItemId = catalogueId;
			evt.ActionType = "catalogue_open";
			LogEvent(evt);
		}

		public void LogCatalogClosed(string catalogueId)
		{
			var evt = CreateDefaultEvent();
			evt.ItemType = "catalogue";
			evt.ItemId = catalogueId;
			evt.ActionType = "catalogue_closed";
			LogEvent(evt);
		}

		public void LogUpsellWheelBought()
		{
			var evt = CreateDefaultEvent();
			evt.ActionType = "upsell_wheel_bought";
			LogEvent(evt);
		}

		public void LogUpsellWheelCancelled()
		{
			var evt = CreateDefaultEvent();
			evt.ActionType = "upsell_wheel_cancelled";
			LogEvent(evt);
		}

		public void LogUpsellTriggered()
		{
			var evt = CreateDefaultEvent();
			evt.ActionType = "upsell_wheel_spin_button_clicked";
			LogEvent(evt);
		}

		public void LogPaymentResumptionStarted()
		{
			var evt = CreateDefaultEvent();
			// ItemType marks the payment flow, and no ItemId is set.
			evt.ItemType = "payment_resumption";
			evt.ActionType = "resumption_started";
			LogEvent(evt);
		}

		public void LogPaymentResumptionPopupShown()
		{
			var evt = CreateDefaultEvent();
			evt.ActionType = "resumption_popup_shown";
			LogEvent(evt);
		}
	}
}
