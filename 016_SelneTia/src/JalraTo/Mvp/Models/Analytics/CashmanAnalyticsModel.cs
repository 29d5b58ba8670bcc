/*
 * Turns lobby, download, collectables and trade events into analytics records. Each public Log
 * method builds a record through CreateDefaultEvent, which stamps the action type on the base
 * default event. It then fills item, argument and location fields from its inputs or from the game
 * and wallet models, and hands the record to the inherited LogEvent. The game, flow, wallet and
 * permission models are fetched through the base Get on every read rather than stored. Several
 * methods also write the shared CoreTechContext.AnalyticsEvents.Location, and LogTabSelected reads
 * it back, so a tab event carries whatever location the last such call set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Models.Permissions;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Collectables;
using ISeason = SelneTia.CyleBex.Domains.Collectables.ISeason;
using SelneTia.Framework.Mvp.Models.Analytics.Impl;
using SelneTia.Framework.Mvp.Models.Wallet;

namespace SelneTia.JalraTo.Mvp.Models.Analytics
{
	public class CashmanAnalyticsModel : AnalyticsModel, ICashmanAnalyticsModel
	{
		/// <summary>
		/// Null until the DownloadCarouselAnalytics property is first read; after that it holds the
		/// one instance reused for every later read.
		/// </summary>
		private IDownloadCarouselAnalytics _downloadCarouselAnalytics;
		private IDownloadTilesAnalytics _downloadTilesAnalytics;

		/// <summary>
		/// Resolved through the inherited Get on each access, so this class keeps no reference of
		/// its own to the game model.
		/// </summary>
		private ICashmanGameModel GameModel
		{
			get { return Get<ICashmanGameModel>(); }
		}

		private IApplicationFlowModel ApplicationFlowModel
		{
			get { return Get<IApplicationFlowModel>(); }
		}

		private IWalletModel WalletModel
		{
			get { return Get<IWalletModel>(); }
		}

		protected ICashmanPermissionsModel PermissionsModel
		{
			get { return Get<ICashmanPermissionsModel>(); }
		}

		public IDownloadCarouselAnalytics DownloadCarouselAnalytics
		{
			get
			{
				if (_downloadCarouselAnalytics == null)
				{
					// The first read builds the helper with the lobby category, the game model,
					// this model and the flow model; later reads return that same object.
					_downloadCarouselAnalytics = new DownloadCarouselAnalytics(GameCategory.Lobby, GameModel, this, ApplicationFlowModel);
				}
				return _downloadCarouselAnalytics;
			}
		}

		public IDownloadTilesAnalytics DownloadTilesAnalytics
		{
			get
			{
				if (_downloadTilesAnalytics == null)
				{
					// Built once on first read with the game model and this model, then reused.
					_downloadTilesAnalytics = new DownloadTilesAnalytics(GameModel, this);
				}
				return _downloadTilesAnalytics;
			}
		}

		/// <summary>
		/// Every event in this class starts here. The base parameterless overload supplies the
		/// common fields and this one only adds the action type, so callers set ItemType, ItemId
		/// and the argument fields afterwards.
		/// </summary>
		protected IEventData CreateDefaultEvent(string actionType)
		{
			IEventData data = CreateDefaultEvent();
			data.ActionType = actionType;

			return data;
		}

		public void LogGameLeft()
		{
			// Without a current game nothing is logged and the shared location is left as it was.
			if (GameModel.CurrentGame != null)
			{
				string gameName = GameModel.CurrentGame.Game.InternalName;
				// The game's internal name becomes the shared location for later events and is
				// also copied into this event's own Location.
				CoreTechContext.AnalyticsEvents.Location = gameName;

				IEventData data = CreateDefaultEvent("game_left");
				data.ItemType = "previous_location";
				data.ItemId = GameModel.CurrentGame.Game.GameId.ToString();
				data.ArgumentType = "balance";
				// Leaving a game does not move the balance, so the change is zero and the new
				// value is the server balance as the wallet reports it at this moment.
				data.ArgumentChange = 0;
				data.ArgumentNewValue = WalletModel.ServerBalance.Value;
				data.Location = gameName;

				LogEvent(data);
			}
		}

		public void LogSpecialOfferExpired(string crmOfferId)
		{
			IEventData data = CreateDefaultEvent("special_offer_expired");
			data.ItemType = "offer_id";
			data.ItemId = crmOfferId;

			LogEvent(data);
		}

		public void LogFacebookConnectPopupShown()
		{
			IEventData data = CreateDefaultEvent("fb_connect_popup_shown");
			LogEvent(data);
		}

		public void LogRetryPolicyFailed(string message)
		{
			IEventData data = CreateDefaultEvent("download_retry_failed");
			data.ItemType = "error";
			data.ItemId = message;

			LogEvent(data);
		}

		public void LogAllGameTilesDownloadStarted(string gameIds)
		{
			IEventData data = CreateDefaultEvent("all_game_tiles_started");
			data.ItemType = "tile_assets";
			// Only the first id of the comma-separated list is sent, and empty entries are
			// dropped: "12,,34" gives "12". An empty or all-comma string gives a null ItemId, and
			// a null string throws.
			data.ItemId = gameIds.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();

			LogEvent(data);
		}

		public void LogAllGameTilesDownloadCompleted(string gameIds)
		{
			IEventData data = CreateDefaultEvent("all_game_tiles_completed");
			data.ItemType = "tile_assets";
			// Mirrors the started event but keeps the last id: "12,,34" gives "34".
			data.ItemId = gameIds.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();

			LogEvent(data);
		}

		public void LogGameTilesDownloadStarted(string gameIds)
		{
			IEventData data = CreateDefaultEvent("game_tiles_started");
			data.ItemType = "game";
			// Unlike the all-tiles events, the whole id string is sent without splitting.
			data.ItemId = gameIds;

			LogEvent(data);
		}

		public void LogGameTilesDownloadCompleted(string gameIds)
		{
			IEventData data = CreateDefaultEvent("game_tiles_completed");
			data.ItemType = "game";
			data.ItemId = gameIds;

			LogEvent(data);
		}

		public void LogGameTilesDownloadAborted(string gameIds)
		{
			IEventData data = CreateDefaultEvent("game_tiles_aborted");
			data.ItemType = "game";
			data.ItemId = gameIds;

			LogEvent(data);
		}

		public void LogGameTilesDownloadFailed(string gameIds)
		{
			IEventData data = CreateDefaultEvent("game_tiles_failed");
			data.ItemType = "game";
			data.ItemId = gameIds;

			LogEvent(data);
		}

		public void LogAssetsLobbyLoading()
		{
			IEventData data = CreateDefaultEvent("assets_lobby_loading");
			LogEvent(data);
		}

		public void LogAssetsLobbyDownloading()
		{
			IEventData data = CreateDefaultEvent("assets_lobby_downloading");
			LogEvent(data);
		}

		public void LogAssetsCommonDownloading()
		{
			IEventData data = CreateDefaultEvent("assets_common_downloading");
			LogEvent(data);
		}

		public void LogLobbyLoadedStarted()
		{
			IEventData data = CreateDefaultEvent("lobby_loaded_started");
			LogEvent(data);
		}

		public void LogLobbyLoadedCompleted()
		{
			IEventData data = CreateDefaultEvent("lobby_loaded_completed");
			LogEvent(data);
		}

		public void LogLobbyLoadedFailed()
		{
			IEventData data = CreateDefaultEvent("lobby_loaded_failed");
			LogEvent(data);
		}

		public void LogLobbyLaunched()
		{
			IEventData data = CreateDefaultEvent("lobby_launched");
			LogEvent(data);
		}

		public void LogTabSelected(GameCategory category)
		{
			IEventData data = CreateDefaultEvent("tab_selected");
			// Copies whatever location the last caller stored in the shared context; this method
			// does not set it.
			data.Location = CoreTechContext.AnalyticsEvents.Location;
			data.ItemType = "position";

			// Lobby maps to position 0 and HighRoller to 1; any other category is sent as "-1".
			var index = -1;
			switch (category)
			{
				case GameCategory.Lobby:
					index = 0;
					break;
				case GameCategory.HighRoller:
					index = 1;
					break;
			}

			data.ItemId = index.ToString();
			LogEvent(data);
		}

		public void LogMissionRewardCollectFailed(IEnumerable<IReward> rewards)
		{
			// One event per reward, each with its own read of the server balance; an empty
			// collection logs nothing.
			foreach (IReward reward in rewards)
			{
				IEventData data = CreateDefaultEvent("reward_collect_failed");
				data.ItemType = "reward_id";
				data.ItemId = reward.Id.ToString();
				data.ArgumentType = "balance";
				data.ArgumentChange = 0;
				data.ArgumentNewValue = WalletModel.ServerBalance.Value;

				LogEvent(data);
			}
		}

		public void LogCollectablesButtonClicked(ISeason season)
		{
			// The category is read before the event is built and only matters when no game is
			// running.
			GameCategory lastScreen = GameModel.CurrentGameCategory;
			IEventData data = CreateDefaultEvent("collectables_button_clicked");
			data.ItemType = "season_id";
			data.ItemId = season.Id.ToString();

			string locationValue = string.Empty;
			// A running game takes precedence, and its internal name is the location. Otherwise
			// Lobby gives "lobby" and HighRoller gives "high_roller", while any other category
			// leaves the location empty.
			if (GameModel.HasCurrentGame)
			{
				locationValue = GameModel.CurrentGame.Game.InternalName;
			}
			else
			{
				switch (lastScreen)
				{
					case GameCategory.Lobby:
						locationValue = "lobby";
						break;
					case GameCategory.HighRoller:
						locationValue = "high_roller";
						break;
				}
			}

			// The chained assignment stores the same value in the event and in the shared location
			// that later events such as LogTabSelected read.
			CoreTechContext.AnalyticsEvents.Location = data.Location = locationValue;

			LogEvent(data);
		}

		public void LogCollectablesViewOpened(ISeason season, IAlbum album)
		{
			IEventData data = CreateDefaultEvent("collectables_view_opened");
			data.ItemType = "season_id";
			data.ItemId = season.Id.ToString();
			// The album id, not the season, becomes both this event's location and the shared
			// location.
			CoreTechContext.AnalyticsEvents.Location = data.Location = album.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesViewClosed(ISeason season, IAlbum album)
		{
			IEventData data = CreateDefaultEvent("collectables_view_closed");
			data.ItemType = "season_id";
			data.ItemId = season.Id.ToString();
			CoreTechContext.AnalyticsEvents.Location = data.Location = album.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesAssetAssetsDownloadStarted(IAlbum album)
		{
			// Uses the same action type and fields as LogCollectablesAlbumDownloadStarted, so
			// records from either method look identical.
			IEventData data = CreateDefaultEvent("collectables_album_assets_download_started");
			data.ItemType = "album_id";
			data.ItemId = album.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesAssetAssetsDownloadFailed(IAlbum album)
		{
			IEventData data = CreateDefaultEvent("collectables_album_assets_download_failed");
			data.ItemType = "album_id";
			data.ItemId = album.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesAssetAssetsDownloadAborted(IAlbum album)
		{
			IEventData data = CreateDefaultEvent("collectables_album_assets_download_aborted");
			data.ItemType = "album_id";
			data.ItemId = album.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesAssetAssetsDownloadCompleted(IAlbum album)
		{
			IEventData data = CreateDefaultEvent("collectables_album_assets_download_completed");
			data.ItemType = "album_id";
			data.ItemId = album.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesSetViewClicked(ISet set, IAlbum album)
		{
			IEventData data = CreateDefaultEvent("set_view_clicked");
			data.ItemType = "set_id";
			data.ItemId = set.Id.ToString();
			CoreTechContext.AnalyticsEvents.Location = data.Location = album.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesSetViewOpened(ISet set, IAlbum album)
		{
			IEventData data = CreateDefaultEvent("set_view_opened");
			data.ItemType = "set_id";
			data.ItemId = set.Id.ToString();
			CoreTechContext.AnalyticsEvents.Location = data.Location = album.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesSetViewClosed(ISet set, IAlbum album)
		{
			IEventData data = CreateDefaultEvent("set_view_closed");
			data.ItemType = "set_id";
			data.ItemId = set.Id.ToString();
			CoreTechContext.AnalyticsEvents.Location = data.Location = album.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesInventoryOpened(IAlbum album)
		{
			// No item fields are set; the album id appears only as the location.
			IEventData data = CreateDefaultEvent("box_inventory_opened");
			CoreTechContext.AnalyticsEvents.Location = data.Location = album.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesInventoryClosed(IAlbum album)
		{
			IEventData data = CreateDefaultEvent("box_inventory_closed");
			CoreTechContext.AnalyticsEvents.Location = data.Location = album.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesBoxOpenStarted(IBoxTier boxTier, int inventoryCount, CollectablesOpenBoxLocationType locationType)
		{
			IEventData data = CreateDefaultEvent("box_open_started");
			data.ItemType = "box_tier_id";
			data.ItemId = boxTier.Id.ToString();
			// The inventory count goes in ArgumentNewValue, and no ArgumentType is set here.
			data.ArgumentNewValue = inventoryCount;
			// The location comes from GetOpenBoxLocationValue, so an unmapped source type stores
			// an empty string both in the event and in the shared location.
			CoreTechContext.AnalyticsEvents.Location = data.Location = GetOpenBoxLocationValue(locationType);

			LogEvent(data);
		}

		public void LogCollectablesBoxOpenCompleted(IBoxTier boxTier, long countDuplicateBalances, long newBalance, CollectablesOpenBoxLocationType locationType)
		{
			IEventData data = CreateDefaultEvent("box_open_completed");
			data.ItemType = "box_tier_id";
			data.ItemId = boxTier.Id.ToString();
			data.ArgumentType = "duplicate_balance";
			// Both argument values are passed through unchanged: countDuplicateBalances as the
			// change and newBalance as the resulting value.
			data.ArgumentChange = countDuplicateBalances;
			data.ArgumentNewValue = newBalance;
			CoreTechContext.AnalyticsEvents.Location = data.Location = GetOpenBoxLocationValue(locationType);

			LogEvent(data);
		}

		public void LogCollectablesSetDownloadStarted(ISet set)
		{
			IEventData data = CreateDefaultEvent("collectables_set_assets_download_started");
			data.ItemType = "set_id";
			data.ItemId = set.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesSetDownloadFailed(ISet set)
		{
			IEventData data = CreateDefaultEvent("collectables_set_assets_download_failed");
			data.ItemType = "set_id";
			data.ItemId = set.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesSetDownloadCompleted(ISet set)
		{
			IEventData data = CreateDefaultEvent("collectables_set_assets_download_completed");
			data.ItemType = "set_id";
			data.ItemId = set.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesAlbumDownloadStarted(IAlbum album)
		{
			IEventData data = CreateDefaultEvent("collectables_album_assets_download_started");
			data.ItemType = "album_id";
			data.ItemId = album.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesAlbumDownloadFailed(IAlbum album)
		{
			IEventData data = CreateDefaultEvent("collectables_album_assets_download_failed");
			data.ItemType = "album_id";
			data.ItemId = album.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesAlbumDownloadCompleted(IAlbum album)
		{
			IEventData data = CreateDefaultEvent("collectables_album_assets_download_completed");
			data.ItemType = "album_id";
			data.ItemId = album.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesBoxDownloadStarted()
		{
			// Box asset download events carry only the action type, with no item fields.
			IEventData data = CreateDefaultEvent("collectables_box_assets_download_started");

			LogEvent(data);
		}

		public void LogCollectablesBoxDownloadFailed()
		{
			IEventData data = CreateDefaultEvent("collectables_box_assets_download_failed");

			LogEvent(data);
		}

		public void LogCollectablesBoxDownloadCompleted()
		{
			IEventData data = CreateDefaultEvent("collectables_box_assets_download_completed");

			LogEvent(data);
		}

		public void LogCollectablesBoxContentsDownloadStarted(IBoxTier boxTier)
		{
			IEventData data = CreateDefaultEvent("collectables_box_contents_download_started");
			data.ItemType = "box_tier_id";
			data.ItemId = boxTier.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesBoxContentsDownloadFailed(IBoxTier boxTier)
		{
			IEventData data = CreateDefaultEvent("collectables_box_contents_download_failed");
			data.ItemType = "box_tier_id";
			data.ItemId = boxTier.Id.ToString();

			LogEvent(data);
		}

		public void LogCollectablesBoxContentsDownloadCompleted(IBoxTier boxTier)
		{
			IEventData data = CreateDefaultEvent("collectables_box_contents_download_completed");
			data.ItemType = "box_tier_id";
			data.ItemId = boxTier.Id.ToString();

			LogEvent(data);
		}

		public void LogTradeViewOpened(long duplicateBalance, int albumId, int nextDuplicateTimeStamp)
		{
			IEventData data = CreateDefaultEvent("trade_view_opened");
			data.ItemType = "duplicate_balance";
			// The duplicate balance is sent as the item id text and the album id as this event's
			// location, while the shared location is not updated.
			data.ItemId = duplicateBalance.ToString();
			data.Location = albumId.ToString();
			data.ArgumentType = "next_duplicate_ts";
			// The int timestamp is stored in ArgumentNewValue with no ArgumentChange set.
			data.ArgumentNewValue = nextDuplicateTimeStamp;

			LogEvent(data);
		}

		public void LogTradeViewClosed(long duplicateBalance, int albumId, int nextDuplicateTimeStamp)
		{
			IEventData data = CreateDefaultEvent("trade_view_closed");
			data.ItemType = "duplicate_balance";
			data.ItemId = duplicateBalance.ToString();
			data.Location = albumId.ToString();
			data.ArgumentType = "next_duplicate_ts";
			data.ArgumentNewValue = nextDuplicateTimeStamp;

			LogEvent(data);
		}

		/// <summary>
		/// Maps each open-box source to the text used as location. Any value outside the six cases
		/// returns an empty string instead of throwing.
		/// </summary>
		private string GetOpenBoxLocationValue(CollectablesOpenBoxLocationType locationType)
		{
			switch (locationType)
			{
				case CollectablesOpenBoxLocationType.FromBoxInventory:
					return "box_inventory";
				case CollectablesOpenBoxLocationType.FromSlotNotification:
					return "slot_notification";
				case CollectablesOpenBoxLocationType.FromOpenNextButton:
					return "open_next";
				case CollectablesOpenBoxLocationType.FromCrm:
					return "crm";
				case CollectablesOpenBoxLocationType.FromPurchase:
					return "purchase";
				case CollectablesOpenBoxLocationType.FromTrade:
					return "trade";
				default:
					return string.Empty;
			}
		}

		public void LogDeviceResolution(string deviceResolution)
		{
			IEventData data = CreateDefaultEvent("device_resolution");
			data.ItemType = "resolution";
			// The resolution string is sent as given, without parsing.
			data.ItemId = deviceResolution;

			LogEvent(data);
		}

		#region IAnalyticsModel events the base model does not log

		public void LogAssetsLobbyFailed()
		{
			// The bare form of the failure event, with no item fields.
			LogEvent(CreateDefaultEvent("assets_lobby_failed"));
		}

		/// <summary>
		/// The same event with the error as its item, as common asset failures are logged.
		/// </summary>
		public void LogAssetsLobbyFailed(string error)
		{
			IEventData data = CreateDefaultEvent("assets_lobby_failed");
			data.ItemType = "error";
			data.ItemId = error;

			LogEvent(data);
		}

		public void LogCategorySelected(string location, int position)
		{
			// Shares the tab_selected action with LogTabSelected, but here the caller supplies
			// location and position directly. The shared location is neither read nor written.
			IEventData data = CreateDefaultEvent("tab_selected");
			data.Location = location;
			data.ItemType = "position";
			data.ItemId = position.ToString();

			LogEvent(data);
		}

		public void LogCabinetSelected(string internalGameId)
		{
			IEventData data = CreateDefaultEvent("cabinet_clicked");
			data.ItemType = "game";
			data.ItemId = internalGameId;

			LogEvent(data);
		}

		public void LogCalogueOpen(string catalogueId)
		{
			IEventData data = CreateDefaultEvent("catalogue_open");
			data.ItemType = "catalogue";
			data.ItemId = catalogueId;

			LogEvent(data);
		}

		public void LogCalogueClosed(string catalogueId)
		{
			IEventData data = CreateDefaultEvent("catalogue_closed");
			data.ItemType = "catalogue";
			data.ItemId = catalogueId;

			LogEvent(data);
		}

		public void LogGDKRecoveryStatus(int status)
		{
			IEventData data = CreateDefaultEvent("gdk_recovery_status");
			data.ItemType = "status";
			// The status code is sent as its decimal text, so 2 becomes "2".
			data.ItemId = status.ToString();

			LogEvent(data);
		}

		#endregion
	}
}
