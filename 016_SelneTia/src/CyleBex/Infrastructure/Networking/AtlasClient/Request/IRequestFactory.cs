/*
 * Builds typed HTTP request objects for backend calls, covering install, payments, catalog,
 * bonuses, jackpots, bets, tournaments, missions, rewards, profile, favourites, logging and age
 * checks. Each method takes plain values or a request data contract and returns a concrete request
 * class. Bonus status and progression-meter collection both use DefaultHttpRequest. Many
 * parameters default to null, so callers pass only what a call needs.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request
{
    using System.Collections.Generic;
    using SelneTia.CyleBex.Core.Types;
    using SelneTia.CyleBex.DataContracts;
    using Impl;

    internal interface IRequestFactory
    {
        /// <summary>
        /// Wraps a free-form string payload; the name and the ITime source are optional.
        /// </summary>
        SendMobilePayloadHttpRequest CreateMobilePayloadRequest(IDictionary<string, string> payload, string name = null, ITime time = null);
        /// <summary>
        /// These two overloads send a recovery log under an internal name, one as raw bytes and one
        /// as a string.
        /// </summary>
        SendGdkRecoveryLogHttpRequest CreateGdkRecoveryLogRequest(string internalName, byte[] recoveryBlob);
        SendGdkRecoveryLogHttpRequest CreateGdkRecoveryLogRequest(string internalName, string recoveryStr);
        /// <summary>
        /// An install request is built either from optional fields and a language, or from a ready
        /// InstallRequest contract.
        /// </summary>
        InstallHttpRequest CreateInstallRequest(IDictionary<string, string> optional = null, string language = null);
        InstallHttpRequest CreateInstallRequest(InstallRequest request);
        ContactUsHttpRequest CreateContactUsRequest(string userId, string sessionId, string email, string name, string subject, string message, string location);
        /// <summary>
        /// Generic request that carries only optional string pairs.
        /// </summary>
        DefaultHttpRequest CreateDefaultRequest(IDictionary<string, string> optional = null);
        SelectGameHttpRequest CreateSelectGameRequest(int gameId);
        GeotrackingHttpRequest CreateGeotrackingRequest();
        CreatePaymentHttpRequest CreatePaymentRequest(CreatePaymentRequest request);
        /// <summary>
        /// The two catalog overloads filter by a single type string or by a list of CatalogType
        /// values, each with an optional location.
        /// </summary>
        LoadCatalogHttpRequest CreateLoadCatalogRequest(string location = null, string type = null);
        LoadCatalogHttpRequest CreateLoadCatalogRequest(string location=null, IEnumerable<CatalogType> types = null);
        ConsumePaymentHttpRequest CreateConsumePaymentRequest(ConsumePaymentRequest request);
        LogEventsHttpRequest CreateLogEventsRequest(IEventData data);
        CollectBonusesHttpRequest CreateCollectBonusesRequest(IEnumerable<string> bonusTypes);
        /// <summary>
        /// Bonus status lookup built as a DefaultHttpRequest, not a dedicated class; the bonus
        /// types may be omitted.
        /// </summary>
        DefaultHttpRequest CreateLoadBonusesStatus(IEnumerable<string> bonusTypes = null);
        LoadLeaderboardHttpRequest CreateLoadLeaderboardRequest(IEnumerable<string> ids);
        ProcessSpinHttpRequest CreateProcessSpinRequest(ProcessSpinRequest request);
        ConnectFacebookHttpRequest CreateConnectFacebookRequest(ConnectFacebookRequest request);
        SaveDeviceInfoHttpRequest CreateSaveDeviceInfoRequest(SaveDeviceInfoRequest request);
        AddFavouriteGameHttpRequest CreateAddFavouriteGameRequest(string gameConfigurationId);
        RemoveFavouriteGameHttpRequest CreateRemoveFavouriteGameRequest(string gameConfigurationId);
        /// <summary>
        /// Logs a CRM action by event type, with an optional offer id, data string and token.
        /// </summary>
        LogCrmActionHttpRequest CreateLogCrmActionRequest(string eventType, string offerId = null, string data = null, string token = null);
        TriggerPromotionHttpRequest CreateTriggerPromotionRequest(string promotionCode);
        PlaceBetHttpRequest CreatePlaceBetRequest(PlaceBetRequest request);
        SettleBetHttpRequest CreateSettleBetRequest(SettleBetRequest request);
        /// <summary>
        /// gameId is nullable, so the request can be built without naming a game.
        /// </summary>
        LoadJackpotsHttpRequest CreateLoadJackpotsRequest(int? gameId);
        CollectJackpotWinHttpRequest CreateCollectJackpotWinRequest(int uncollectedWinId);
        JackpotsWinHttpRequest CreateJackpotsWinRequest(JackpotsWinRequest request);
        CollectTournamentWinHttpRequest CreateCollectTournamentWinRequest(int uncollectedTournamentWinId);
        GameUpdateHttpRequest CreateGameUpdateRequest(GameUpdateRequest request);
        /// <summary>
        /// One profile overload chooses whether to fetch badges, stats and name; the other takes a
        /// player name.
        /// </summary>
        PlayerProfileDataHttpRequest CreatePlayerProfileRequest(bool shouldGetBadges, bool shouldGetStats, bool shouldGetName);
        PlayerProfileDataHttpRequest CreatePlayerProfileRequest(string playerName);
        /// <summary>
        /// gameId is nullable here too, so missions can be requested without a game.
        /// </summary>
        GetMissionsHttpRequest CreateGetMissionsRequest(int? gameId);
        FeatureTotalWinChangedHttpRequest CreateFeatureTotalWinChangedRequest(FeatureTotalWinChangedRequest request);
        /// <summary>
        /// Collects one progression-meter reward by its uncollected-reward id, using the generic
        /// request type.
        /// </summary>
        DefaultHttpRequest CreateCollectProgressionMeterRequest(int uncollectedRewardId);
        SetSeasonInfoPopUpSeenHttpRequest CreateSetSeasonInfoPopUpSeenRequest(bool isPopUpSeen);
        TournamentUpdateHttpRequest CreateTournamentUpdateRequest(TournamentUpdateRequest request);
        /// <summary>
        /// Collects several rewards in one request, by uncollected-reward id.
        /// </summary>
        CollectRewardsHttpRequest CreateCollectRewardsRequest(IEnumerable<int> uncollectedRewardIds);
        /// <summary>
        /// Permissions travel as one preformatted string.
        /// </summary>
        UpdatePermissionsHttpRequest CreateUpdatePermissionsRequest(string permissions);
        /// <summary>
        /// Error log with a type, a message and optional extra string pairs.
        /// </summary>
        LogErrorHttpRequest CreateLogErrorRequest(string type, string message, IDictionary<string, string> customParams = null);
        GetUncollectedRewardsRequest CreateGetUncollectedRewardsRequest(IEnumerable<string> sourceTypes);
        ValidateAgeHttpRequest CreateValidateAgeRequest(int age);
        RecurringRewardsUpdatesHttpRequest CreateRecurringRewardsUpdatesRequest(string recurringRewardOption, bool includeRewards);
    }
}
