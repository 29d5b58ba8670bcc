/*
 * Turns the server's configuration JSON object into a read-only settings object. Read copies
 * flags, numbers and endpoint URL strings straight into properties, and hands each nested section
 * to its own reader, either by creating the section object and calling its Read or through
 * Json.ToObject. Read is the only code that sets any property, since every setter is private. A
 * fixed group of keys is read with no presence check, while the rest are guarded by Contains, and
 * a few also by IsNull, so a missing optional key leaves its property at null, false, zero or the
 * enum default.
 */
namespace SelneTia.CyleBex.DataContracts.Impl {
	using System;
	using CodeTitans.JSon;
	using Tournaments;
	using Tournaments.Impl;

	internal class Configuration : IConfiguration, IJSonReadable {
		/// <summary>
		/// Names for some of the JSON keys Read looks up; most other keys are written as string
		/// literals inside Read, so renaming a key means changing whichever of the two places holds
		/// it.
		/// </summary>
		private const string PlayerProfileKey = "player_profile";
		private const string TournamentSettingsKey = "tournaments";
		private const string RewardsConfigurationKey = "rewards";
		private const string GDPRConsentStatusUrlKey = "get_consent_status_url";
		private const string MetaGameKey = "metagame";
		private const string LiveOpsConfigurationKey = "liveops";
		private const string NotificationsSettingsKey = "notifications_settings";
		private const string BetWarningPopupKey = "bet_warning_popup";
		private const string PlayNowLogicKey = "play_now_logic";
		private const string ChatSettingsKey = "chat_settings";
		private const string CollectablesBaseApiPathUrlKey = "collectables_url";
		private const string LeaguesKey = "leagues";
		private const string UserFlagsUrlKey = "user_flags_url";
		private const string SeasonUrlKey = "season_url";

		/// <summary>
		/// Maps the play_now_logic string by exact, case-sensitive comparison:
		/// "lowest_ranking_objective" gives LowestRankingObjective, while
		/// "Lowest_Ranking_Objective", an empty string or null all fall to the default branch and
		/// give Unknown.
		/// </summary>
		internal static class PlayNowLogicTypeFactory {
			public static PlayNowLogicType Create(string typeString) {
				switch (typeString) {
					case "random_all_games":
						return PlayNowLogicType.RandomAllGames;

					case "random_missions_only":
						return PlayNowLogicType.RandomMissionsOnly;

					case "lowest_ranking_objective":
						return PlayNowLogicType.LowestRankingObjective;

					case "highest_progress_objective":
						return PlayNowLogicType.HighestProgressObjective;

					default:
						return PlayNowLogicType.Unknown;
				}
			}
		}

		public DateTime ServerTime {
			get;
			private set;
		}

		/// <summary>
		/// Null when the input has no session_token key, because Read checks for that key before
		/// reading it.
		/// </summary>
		public string SessionToken {
			get;
			private set;
		}

		public bool ValidateSessionToken {
			get;
			private set;
		}

		public bool SoundEnabled {
			get;
			private set;
		}

		public string BaseUrl {
			get;
			private set;
		}

		public string SelectGameUrl {
			get;
			private set;
		}

		public string AfterSpinUpdateUrl {
			get;
			private set;
		}

		public string TutorialSeenUrl {
			get;
			private set;
		}

		public string CreatePaymentUrl {
			get;
			private set;
		}

		public string PaymentsCatalogsUrl {
			get;
			private set;
		}

		public string ProcessUnconsumedPayments {
			get;
			private set;
		}

		public string LogEventsUrl {
			get;
			private set;
		}

		public string CollectBonusesUrl {
			get;
			private set;
		}

		public string BonusesStatusUrl {
			get;
			private set;
		}

		public string ToggleSoundUrl {
			get;
			private set;
		}
		public string LeaderboardUrl {
			get;
			private set;
		}

		public string FacebookApiConnectUrl {
			get;
			private set;
		}

		public string ApiDeviceUrl {
			get;
			private set;
		}

		public string ContactUsUrl {
			get;
			private set;
		}

		public string SetFavouriteGameUrl {
			get;
			private set;
		}

		public string RemoveFavouriteGameUrl {
			get;
			private set;
		}

		public string SeasonInfoSeenUrl {
			get;
			private set;
		}

		public string SeasonUrl {
			get;
			private set;
		}

		public string CollectablesBaseApiPathUrl {
			get;
			private set;
		}

		public int MaxIdleTimeInSlotGame {
			get;
			private set;
		}

		public bool DisplayFeedbackButton {
			get;
			private set;
		}

		public int OtherLevelsUpdateInterval {
			get;
			private set;
		}

		public string PermissionsUpdateUrl {
			get;
			private set;
		}

		public int ReinitInterval {
			get;
			private set;
		}

		/// <summary>
		/// Filled from the key "Gift", spelled with a capital letter unlike every other key Read
		/// uses; stays null when that key is absent.
		/// </summary>
		public IGift Gifts {
			get;
			private set;
		}

		public IJackpotConfiguration Jackpots {
			get;
			private set;
		}

		public IFayeConfiguration Faye {
			get;
			private set;
		}

		public ICrmConfiguration Crm {
			get;
			private set;
		}

		public IGdkConfiguration Gdk {
			get;
			private set;
		}

		public IGeotrackingConfiguration Geotracking {
			get;
			private set;
		}

		public ITeakConfiguration Teak {
			get;
			private set;
		}

		public IBonusConfiguration Bonuses {
			get;
			private set;
		}

		public ITimeoutConfiguration Timeout {
			get;
			private set;
		}

		public string LogErrorsUrl {
			get;
			private set;
		}

		public string MobilePayloadUrl {
			get;
			private set;
		}

		public IPaymentsConfiguration Payments {
			get;
			private set;
		}

		public ILoyaltyConfiguration Loyalty {
			get;
			private set;
		}

		public string TermsAndConditionsUrl {
			get;
			private set;
		}

		public IAppsflyerConfiguration AppsFlyer {
			get;
			private set;
		}

		public string DeactivatePlatformAccountUrl {
			get;
			private set;
		}

		public string PrivacyPolicyUrl {
			get;
			private set;
		}

		public IGameUpdateConfiguration GameUpdates {
			get;
			private set;
		}

		public string PingUrl {
			get;
			private set;
		}

		public IIntercomIoConfiguration IntercomIo {
			get;
			private set;
		}

		public int ProcessSpinWaitingTime {
			get;
			private set;
		}

		public bool AutoRemoveSpecialOffer {
			get;
			private set;
		}

		public string UpdateProfileBadgeUrl {
			get;
			private set;
		}

		public IPlayerProfileConfiguration PlayerProfileConfiguration {
			get;
			private set;
		}

		public IMissionsConfiguration MissionsConfiguration {
			get;
			private set;
		}

		public string FacebookLogoutUrl {
			get;
			private set;
		}

		public string ProgressionMeterCollectUrl {
			get;
			private set;
		}

		public string RecurringRewardsUpdatesUrl {
			get;
			private set;
		}

		public ITournamentSettings TournamentSettings {
			get;
			private set;
		}

		public IAgeValidation AgeValidation {
			get;
			private set;
		}

		public IRewardsConfiguration RewardsConfiguration {
			get;
			private set;
		}

		public bool PerformAgeValidation {
			get;
			private set;
		}

		public string GDPRConsentUrl {
			get;
			private set;
		}

		public MetaGameState MetaGame {
			get;
			private set;
		}

		public bool FreeTrialEligibility {
			get;
			private set;
		}

		public ILiveOpsConfiguration LiveOpsConfiguration {
			get;
			private set;
		}

		public INotificationsSettings NotificationsSettings {
			get;
			private set;
		}

		public IBetWarningPopup BetWarningPopup {
			get;
			private set;
		}

		/// <summary>
		/// When play_now_logic is absent this keeps default(PlayNowLogicType); Unknown is only
		/// assigned for a present string that matches none of the four known names.
		/// </summary>
		public PlayNowLogicType PlayNowLogic {
			get;
			private set;
		}

		public IChatSettings ChatSettings {
			get;
			private set;
		}

		public ILeaguesSettings LeaguesSettings {
			get;
			private set;
		}

		public string UserFlagsUrl {
			get;
			private set;
		}

		/// <summary>
		/// Fills every property from one configuration object in a single pass, and no step feeds
		/// its result into another, so the order of the blocks carries no meaning. Properties
		/// guarded by Contains are only assigned when their key is present, so if the same instance
		/// is read twice, such a property keeps the earlier input's value when the later input
		/// lacks the key.
		/// </summary>
		public void Read(IJSonObject input) {
			ServerTime = Json.ToDateTimeFromEpoch(input["server_time"]);
			SessionToken = input.Contains("session_token") ? input["session_token"].StringValue : null;
			// From here through privacy_policy_url the keys are read without a Contains check,
			// unlike the optional keys further down; Read does not handle their absence itself.
			ValidateSessionToken = input["validate_session_token"].BooleanValue;
			SoundEnabled = input["sound_enabled"].BooleanValue;
			BaseUrl = input["base_url"].StringValue;
			SelectGameUrl = input["select_game_url"].StringValue;
			AfterSpinUpdateUrl = input["after_spin_update_url"].StringValue;
			TutorialSeenUrl = input["tutorial_seen_url"].StringValue;
			CreatePaymentUrl = input["create_payment_url"].StringValue;
			PaymentsCatalogsUrl = input["payments_catalogs_url"].StringValue;
			LogEventsUrl = input["log_events_url"].StringValue;
			CollectBonusesUrl = input["collect_bonuses_url"].StringValue;
			BonusesStatusUrl = input["bonuses_status_url"].StringValue;
			ToggleSoundUrl = input["toggle_sound_url"].StringValue;
			LeaderboardUrl = input["leaderboard_url"].StringValue;
			FacebookApiConnectUrl = input["facebook_api_connect_url"].StringValue;
			ApiDeviceUrl = input["api_device_url"].StringValue;
			ContactUsUrl = input["contact_us_url"].StringValue;
			SetFavouriteGameUrl = input["set_favourite_game_url"].StringValue;
			RemoveFavouriteGameUrl = input["remove_favourite_game_url"].StringValue;
			MaxIdleTimeInSlotGame = input["max_idle_time_in_slot_game"].Int32Value;
			DisplayFeedbackButton = input["display_feedback_button"].BooleanValue;
			OtherLevelsUpdateInterval = input["otherlevels_update_interval"].Int32Value;
			PermissionsUpdateUrl = input["permissions_update_url"].StringValue;
			ReinitInterval = input["reinit_interval"].Int32Value;
			LogErrorsUrl = input["log_errors_url"].StringValue;
			MobilePayloadUrl = input["mobile_payload_url"].StringValue;
			TermsAndConditionsUrl = input["terms_and_conditions_url"].StringValue;
			PrivacyPolicyUrl = input["privacy_policy_url"].StringValue;
			// The && short-circuits, so a missing perform_age_validation key yields false without
			// indexing the input.
			PerformAgeValidation = input.Contains("perform_age_validation") && input["perform_age_validation"].BooleanValue;

			// AgeValidation stays null without its key and is read independently of
			// PerformAgeValidation, so either may be set without the other.
			if (input.Contains("age_validation")) {
				AgeValidation = Json.ToObject<AgeValidation>(input["age_validation"]);
			}

			if (input.Contains("process_unconsumed_payments")) {
				ProcessUnconsumedPayments = input["process_unconsumed_payments"].StringValue;
			}

			if (input.Contains("deactivate_platform_account_url")) {
				DeactivatePlatformAccountUrl = input["deactivate_platform_account_url"].StringValue;
			}

			if (input.Contains("recurring_rewards_updates_url")) {
				RecurringRewardsUpdatesUrl = input["recurring_rewards_updates_url"].StringValue;
			}

			if (input.Contains("Gift")) {
				var gifts = new Gift();

				gifts.Read(input["Gift"]);
				Gifts = gifts;
			}

			// The sections from jackpots to loyalty are read without a presence check. Each is
			// built in a local, filled, and only then assigned, so if a section's Read throws, its
			// property is not replaced by a half-filled object.
			var jackpots = new JackpotConfiguration();

			jackpots.Read(input["jackpots"]);
			Jackpots = jackpots;

			var faye = new FayeConfiguration();

			faye.Read(input["faye"]);
			Faye = faye;

			var crm = new CrmConfiguration();

			crm.Read(input["crm"]);
			Crm = crm;

			var gdk = new GdkConfiguration();

			gdk.Read(input["gdk"]);
			Gdk = gdk;

			var geotracking = new GeotrackingConfiguration();

			geotracking.Read(input["geotracking"]);
			Geotracking = geotracking;

			var teak = new TeakConfiguration();

			teak.Read(input["teak"]);
			Teak = teak;

			var bonuses = new BonusConfiguration();

			bonuses.Read(input["bonuses"]);
			Bonuses = bonuses;

			var timeout = new TimeoutConfiguration();

			timeout.Read(input["timeout"]);
			Timeout = timeout;

			var payments = new PaymentsConfiguration();

			payments.Read(input["payments"]);
			Payments = payments;

			var loyalty = new LoyaltyConfiguration();

			loyalty.Read(input["loyalty"]);
			Loyalty = loyalty;

			// The appsflyer key is optional, yet the object is created either way, so AppsFlyer is
			// never null after Read; without the key it is an unfilled AppsflyerConfiguration.
			// GameUpdates below follows the same pattern.
			var appsFlyer = new AppsflyerConfiguration();

			if (input.Contains("appsflyer")) {
				appsFlyer.Read(input["appsflyer"]);
			}

			AppsFlyer = appsFlyer;

			var gameUpdates = new GameUpdateConfiguration();

			if (input.Contains("game_updates")) {
				gameUpdates.Read(input["game_updates"]);
			}

			GameUpdates = gameUpdates;

			if (input.Contains("ping_url")) {
				PingUrl = input["ping_url"].StringValue;
			}

			// IntercomIo stays null both when the key is missing and when it holds JSON null; keys
			// such as ping_url are only checked with Contains, so a JSON null there still goes
			// through StringValue.
			if (input.Contains("intercomio") && !input["intercomio"].IsNull) {
				var intercomIo = new IntercomIoConfiguration();

				intercomIo.Read(input["intercomio"]);
				IntercomIo = intercomIo;
			}

			// Stays 0 when the key is missing or null.
			if (input.Contains("process_spin_waiting_time") && !input["process_spin_waiting_time"].IsNull) {
				ProcessSpinWaitingTime = input["process_spin_waiting_time"].Int32Value;
			}

			if (input.Contains("auto_remove_special_offer")) {
				AutoRemoveSpecialOffer = input["auto_remove_special_offer"].BooleanValue;
			}

			// Only a present, non-null player_profile section becomes a
			// PlayerProfileConfiguration; otherwise the property stays null, as the missions
			// section does below.
			if (input.Contains(PlayerProfileKey) && !input[PlayerProfileKey].IsNull) {
				PlayerProfileConfiguration = Json.ToObject<PlayerProfileConfiguration>(input[PlayerProfileKey]);
			}

			if (input.Contains("update_profile_badge_url")) {
				UpdateProfileBadgeUrl = input["update_profile_badge_url"].StringValue;
			}

			if (input.Contains("missions") && !input["missions"].IsNull) {
				MissionsConfiguration = Json.ToObject<MissionsConfiguration>(input["missions"]);
			}

			if (input.Contains("facebook_logout_url")) {
				FacebookLogoutUrl = input["facebook_logout_url"].StringValue;
			}

			// The JSON key collect_meter_reward_url does not match the property name
			// ProgressionMeterCollectUrl, so a search for one will not find the other.
			if (input.Contains("collect_meter_reward_url")) {
				ProgressionMeterCollectUrl = input["collect_meter_reward_url"].StringValue;
			}

			if (input.Contains("season_info_seen_url")) {
				SeasonInfoSeenUrl = input["season_info_seen_url"].StringValue;
			}

			if (input.Contains(SeasonUrlKey)) {
				SeasonUrl = input[SeasonUrlKey].StringValue;
			}

			if (input.Contains(CollectablesBaseApiPathUrlKey)) {
				CollectablesBaseApiPathUrl = input[CollectablesBaseApiPathUrlKey].StringValue;
			}

			// The tournaments, rewards, liveops, notifications and bet-warning sections go through
			// Json.ToObject and check only Contains, not IsNull.
			if (input.Contains(TournamentSettingsKey)) {
				TournamentSettings = Json.ToObject<TournamentSettings>(input[TournamentSettingsKey]);
			}

			if (input.Contains(RewardsConfigurationKey)) {
				RewardsConfiguration = Json.ToObject<RewardsConfiguration>(input[RewardsConfigurationKey]);
			}

			if (input.Contains(GDPRConsentStatusUrlKey)) {
				GDPRConsentUrl = input[GDPRConsentStatusUrlKey].StringValue;
			}

			if (input.Contains(MetaGameKey)) {
				MetaGame = MetaGameFactory.Create(input[MetaGameKey].StringValue);
			}

			if (input.Contains("free_trial_eligibility")) {
				FreeTrialEligibility = input["free_trial_eligibility"].BooleanValue;
			}

			if (input.Contains(LiveOpsConfigurationKey)) {
				LiveOpsConfiguration = Json.ToObject<LiveOpsConfiguration>(input[LiveOpsConfigurationKey]);
			}

			if (input.Contains(NotificationsSettingsKey)) {
				NotificationsSettings = Json.ToObject<NotificationsSettings>(input[NotificationsSettingsKey]);
			}

			if (input.Contains(BetWarningPopupKey)) {
				BetWarningPopup = Json.ToObject<BetWarningPopup>(input[BetWarningPopupKey]);
			}

			// Example: "random_missions_only" becomes RandomMissionsOnly; any unrecognised string
			// becomes Unknown through the factory's default branch.
			if (input.Contains(PlayNowLogicKey)) {
				PlayNowLogic = PlayNowLogicTypeFactory.Create(input[PlayNowLogicKey].StringValue);
			}

			// The chat and leagues sections are built and filled directly with Read rather than
			// through Json.ToObject, and stay null when their keys are absent.
			if (input.Contains(ChatSettingsKey)) {
				var chatSettings = new ChatSettings();

				chatSettings.Read(input[ChatSettingsKey]);
				ChatSettings = chatSettings;
			}

			if (input.Contains(LeaguesKey)) {
				var leaguesSettings = new LeaguesSettings();

				leaguesSettings.Read(input[LeaguesKey]);
				LeaguesSettings = leaguesSettings;
			}

			if (input.Contains(UserFlagsUrlKey)) {
				UserFlagsUrl = input[UserFlagsUrlKey].StringValue;
			}
		}
	}
}
