/*
 * Declares the Atlas client. Every server call returns a promise: a bare IPromise when no data
 * comes back, or IPromise<T> carrying a typed data contract. Install and Init both take the host;
 * Install also takes an optional device id and Init takes a token. Several calls come in two
 * forms, one with loose parameters and one taking a request object from the Request namespace.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.GDPR;
using SelneTia.CyleBex.DataContracts.Missions;
using SelneTia.CyleBex.DataContracts.Tournaments;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;


namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient
{
    public interface IAtlas
    {
        /// <summary>
        /// ApiToken has only a getter, so callers cannot set the token through this interface.
        /// </summary>
        string ApiToken { get; }

        /// <summary>
        /// deviceId defaults to null, so Install can be called with the host alone. Init, by
        /// contrast, requires its token argument.
        /// </summary>
        IPromise<IInstallData> Install(string host, string deviceId = null);
        IPromise<IInitData> Init(string host, string token);
        IPromise<IAfterSpinUpdateData> AfterSpinUpdate();
        IPromise<ISelectedGameConfiguration> SelectGame(int id);
        IPromise CallGeotracking();
        IPromise CallTutorialSeen();
        IPromise<IPaymentCreatedData> CreatePayment(CreatePaymentRequest request);
        /// <summary>
        /// Both filters default to null and may be left out.
        /// </summary>
        IPromise<ICatalogData> LoadCatalog(string location = null, string type = null);
        IPromise<IPaymentsConsumedData> ProcessUnconsumedPayment(ConsumePaymentRequest request);
        IPromise LogEvent(IEventData data);
        IPromise<IBonusesCollectedData> CollectBonuses(IEnumerable<string> bonusTypes);
        IPromise<IBonusesStatus> LoadBonusesStatus(IEnumerable<string> bonusTypes = null);
        IPromise ToggleSound();
        IPromise<ILeaderboard> LoadLeaderboard(IEnumerable<string> ids);
        /// <summary>
        /// bet defaults to null in this loose form. The overload taking ProcessSpinRequest is the
        /// request-object form.
        /// </summary>
        IPromise<IProcessedSpinData> ProcessSpin(string slotMachineId, string gdmString, string userId, string bet = null);
        IPromise<IFacebookConnectedData> ConnectFacebook(ConnectFacebookRequest request);
        IPromise SaveDeviceInfo(SaveDeviceInfoRequest request);
        IPromise AddFavouriteGame(string gameConfigurationId);
        IPromise RemoveFavouriteGame(string gameConfigurationId);
        IPromise UpdatePermissions(string permissions);
        /// <summary>
        /// customParams defaults to null, so an error can be logged with just a type and a message.
        /// </summary>
        IPromise LogError(string type, string message, IDictionary<string, string> customParams = null);
        IPromise<IMobilePayloadSentData> SendMobilePayload(IDictionary<string, string> payload);
        IPromise<IPlatformAccountDeactivatedData> DeactivatePlatformAccount();
        /// <summary>
        /// Only eventType is required; offerId, data and token all default to null.
        /// </summary>
        IPromise<ICrmActionLoggedData> LogCrmAction(string eventType, string offerId = null, string data = null,string token = null);
        IPromise<IPromotionTriggeredData> TriggerPromotion(string promotionCode);
        IPromise<IBetPlacedData> PlaceBet(PlaceBetRequest request);
        IPromise<IBetSettledData> SettleBet(SettleBetRequest request);
        IPromise<IJackpotWinCollectedData> CollectJackpotWin(int uncollectedWinId);
        /// <summary>
        /// gameId is nullable, so null is a value distinct from every id. The same holds for
        /// GetMissions.
        /// </summary>
        IPromise<IJackpotsUpdate> LoadJackpots(int? gameId);
        /// <summary>
        /// This loose form has no token, client or version parameter. wager and timestamp are
        /// passed as longs.
        /// </summary>
        IPromise<IJackpotsWinData> JackpotsWinCall(int gameId, string userId, int tierPosition, long wager, long timestamp, string session, string gameSignature);
        /// <summary>
        /// A request without token, client or version gets the session's own.
        /// </summary>
        IPromise<IJackpotsWinData> JackpotsWinCall(JackpotsWinRequest request);
        /// <summary>
        /// Every flag defaults to false, and gameId and bonusTypes default to null. A caller names
        /// only the parts it wants: GameUpdateCall(jackpots: true, gameId: 5) leaves the other four
        /// flags false and bonusTypes null.
        /// </summary>
        IPromise<IGameUpdate> GameUpdateCall(bool globalVault = false, bool user = false, bool bonuses = false, bool jackpots = false, bool gameCategories = false, int? gameId = null, IEnumerable<string> bonusTypes = null);
        IPromise<IGameUpdate> GameUpdateCall(GameUpdateRequest request);
        IPromise<IProcessedSpinData> ProcessSpin(ProcessSpinRequest request);
        IPromise<IAgeValidationData> ValidateAge(int age);
        IPromise<IGDPRConsentData> CheckGDPRConsent();
        /// <summary>
        /// Rewards are collected by integer id, while GetUncollectedRewards below filters by string
        /// source type.
        /// </summary>
        IPromise<IRewardsCollectedData> CollectRewards(IEnumerable<int> uncollectedRewardIds);
        IPromise<IUncollectedRewardsData> GetUncollectedRewards(IEnumerable<string> sourceTypes);
        IPromise<IMissionsData> GetMissions(int? gameId);
        IPromise<ITournamentUpdate> TournamentUpdateCall(TournamentUpdateRequest request);
        IPromise<ITournamentWinCollectedData> CollectTournamentWin(int uncollectedTournamentWinId);
        IPromise<IProgressionMeterCollectedData> CollectProgressionMeter(int uncollectedRewardId);
        /// <summary>
        /// An empty option asks for every kind of recurring reward.
        /// </summary>
        IPromise<IRecurringRewardsUpdatesData> RecurringRewardsUpdate(string recurringRewardOption, bool includeRewards);
        /// <summary>
        /// Takes the recovery data as raw bytes together with the game configuration it belongs to.
        /// </summary>
        IPromise<IGdkRecoveryLogResponse> SendGdkRecoveryLog(byte[] recoveryBlob, IGameConfiguration gameConfiguration);
    }
}
