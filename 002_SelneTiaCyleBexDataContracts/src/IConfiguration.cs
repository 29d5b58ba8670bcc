/*
 * Read-only settings bundle combining server time, the session token, many endpoint URLs, timing
 * values and nested configuration objects for each feature area. Every member is a getter, so each
 * implementation decides how values are filled. Endpoints are plain strings with no shared base
 * type. Feature groups such as gifts, jackpots, CRM, GDK, payments, loyalty, tournaments, chat and
 * leagues are delegated to their own interfaces, so a change to one group's shape does not touch
 * this contract.
 */
using System;
using SelneTia.CyleBex.DataContracts.Tournaments;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IConfiguration
    {
        /// <summary>
        /// Gets synchronize time with server.
        /// </summary>
        /// <value>Synchronize time with server.</value>
        DateTime ServerTime { get; }

        /// <summary>
        /// Server generated session token
        /// </summary>
        string SessionToken { get; }
        
        /// <summary>
        /// Gets a value indicating whether mobile API should validate session tokens.
        /// </summary>
        /// <value><c>true</c> if mobile API validates session tokens, <c>false</c> otherwise.</value>
        bool ValidateSessionToken { get; }

        /// <summary>
        /// Indicates if the player prefers sounds to be enabled.
        /// </summary>
        bool SoundEnabled { get; }

		/// <summary>
		/// Base URL is held alongside the individual endpoint strings; nothing in this contract
		/// links them.
		/// </summary>
		string BaseUrl { get; }

        string SelectGameUrl { get; }

        string AfterSpinUpdateUrl { get; }

        string TutorialSeenUrl { get; }

        string CreatePaymentUrl { get; }

        string PaymentsCatalogsUrl { get; }

        /// <summary>
        /// This lacks the Url suffix its neighbours have, but it is an endpoint string like them.
        /// </summary>
        string ProcessUnconsumedPayments { get; }

        string LogEventsUrl { get; }

        string CollectBonusesUrl { get; }

        string BonusesStatusUrl { get; }

        string ToggleSoundUrl { get; }

        string LeaderboardUrl { get; }

        string FacebookApiConnectUrl { get; }

        string ApiDeviceUrl { get; }

        string ContactUsUrl { get; }

        string SetFavouriteGameUrl { get; }

        string RemoveFavouriteGameUrl { get; }

        string SeasonInfoSeenUrl { get; }

        string SeasonUrl { get; }

        string CollectablesBaseApiPathUrl { get; }

        /// <summary>
        /// This is a plain int with no unit in its type, so callers and the implementation must
        /// agree on the unit.
        /// </summary>
        int MaxIdleTimeInSlotGame { get; }

        bool DisplayFeedbackButton { get; }

        /// <summary>
        /// This is another bare int interval, so check its unit before comparing it with
        /// ReinitInterval or ProcessSpinWaitingTime.
        /// </summary>
        int OtherLevelsUpdateInterval { get; }

        string PermissionsUpdateUrl { get; }

        int ReinitInterval { get; }

        IGift Gifts { get; }

        IJackpotConfiguration Jackpots { get; }

        IFayeConfiguration Faye { get; }

        ICrmConfiguration Crm { get; }

        IGdkConfiguration Gdk { get; }

        IGeotrackingConfiguration Geotracking { get; }

        ITeakConfiguration Teak { get; }

        IBonusConfiguration Bonuses { get; }

        ITimeoutConfiguration Timeout { get; }

        string LogErrorsUrl { get; }
        /// <summary>
        /// This sits next to LogErrorsUrl but is a separate endpoint; the two share no type.
        /// </summary>
        string MobilePayloadUrl { get; }

        IPaymentsConfiguration Payments { get; }

        ILoyaltyConfiguration Loyalty { get; }

        string TermsAndConditionsUrl { get; }

        IAppsflyerConfiguration AppsFlyer { get; }

        string DeactivatePlatformAccountUrl { get; }

        string PrivacyPolicyUrl { get; }

        /// <summary>
        /// This groups the update endpoint and its interval in one object, separate from the flat
        /// URL members.
        /// </summary>
        IGameUpdateConfiguration GameUpdates { get; }

        string PingUrl { get; }

        IIntercomIoConfiguration IntercomIo { get; }

        /// <summary>
        /// This is an int waiting time with no unit in its type, like the other timing members.
        /// </summary>
        int ProcessSpinWaitingTime { get; }

        bool AutoRemoveSpecialOffer { get; }

        string UpdateProfileBadgeUrl { get; }

        IPlayerProfileConfiguration PlayerProfileConfiguration { get; }

        IMissionsConfiguration MissionsConfiguration { get; }

        string FacebookLogoutUrl { get; }

        string ProgressionMeterCollectUrl { get; }

        string RecurringRewardsUpdatesUrl { get; }

        ITournamentSettings TournamentSettings { get; }

        /// <summary>
        /// The attribute has no error flag, so reading this still compiles, but with a warning.
        /// Keep it consistent with the flag inside AgeValidation while both exist.
        /// </summary>
        [Obsolete("PerformAgeValidation is obsolete. Use AgeValidation.PerformAgeValidation instead")]
        bool PerformAgeValidation { get; }

        IAgeValidation AgeValidation { get; }

        IRewardsConfiguration RewardsConfiguration { get; }

        string GDPRConsentUrl { get; }

        /// <summary>
        /// This is a MetaGameState value rather than a nested interface, so it carries no
        /// sub-settings.
        /// </summary>
        MetaGameState MetaGame { get; }

        bool FreeTrialEligibility { get; }

        ILiveOpsConfiguration LiveOpsConfiguration { get; }

        INotificationsSettings NotificationsSettings { get; }

        IBetWarningPopup BetWarningPopup { get; }

        /// <summary>
        /// This selects a play-now behaviour through the PlayNowLogicType value.
        /// </summary>
        PlayNowLogicType PlayNowLogic { get; }

        IChatSettings ChatSettings { get; }

        ILeaguesSettings LeaguesSettings { get; }

        string UserFlagsUrl { get; }
    }
}
