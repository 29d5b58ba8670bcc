/*
 * Sends the client's server calls and turns each reply into a promise of its data. Addresses are
 * chosen per response type, not per method: each response type has a static slot on RestConnection
 * of that type. Install and Init fill the slots for their own calls, and RegisterUrls and
 * RegisterServiceUrls fill the rest from the init reply. Each call builds its request through
 * Requests; Send then reads the slot for the response type, hands the address to Connections and
 * posts. Because the slots are static, binding them through one client binds them for every
 * client.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.GDPR;
using SelneTia.CyleBex.DataContracts.Missions;
using SelneTia.CyleBex.DataContracts.Tournaments;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;
using SelneTia.CyleBex.Infrastructure.Networking.RestClient;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient
{
    /// <summary>
    /// The calls: each builds its request with the request factory, posts it to the address that
    /// install, init or the init settings bound to its response type, and hands on the reply data.
    /// A call whose address no init has bound yet fails as an unrecognised request.
    /// </summary>
    public partial class Atlas : IInternalClient
    {
        /// <summary>
        /// Built on first use by the Requests property when left null.
        /// </summary>
        private IRequestFactory _requests;
        /// <summary>
        /// Built on first use by the Connections property when left null.
        /// </summary>
        private IRestConnectionFactory _connections;
        /// <summary>
        /// Time source handed to the mobile payload request.
        /// </summary>
        private ITime _time;

        internal Atlas(IRequestFactory requests, IRestConnectionFactory connections, ITime time)
        {
            _requests = requests;
            _connections = connections;
            _time = time;
        }

        /// <summary>
        /// A client made without a factory builds its requests with its own token and the shared
        /// version, and sends them on the shared scheduler.
        /// </summary>
        private IRequestFactory Requests
        {
            get { return _requests ?? (_requests = new OwnTokenRequestFactory(this)); }
        }

        private IRestConnectionFactory Connections
        {
            // The default connection factory runs on the shared job scheduler.
            get { return _connections ?? (_connections = new RestConnectionFactory(Jobs.Scheduler.Instance)); }
        }

        #region Install and init

        public IPromise<IInstallData> Install(string host, string deviceId = null)
        {
            // A null device id is passed into the request as it is.
            return Install(host, new InstallRequest { DeviceId = deviceId });
        }

        /// <summary>
        /// The token of the installed player is kept for the calls that follow.
        /// </summary>
        public IPromise<IInstallData> Install(string host, InstallRequest request)
        {
            // The install address is bound right before the call, because install comes before any
            // init that could bind addresses.
            RestConnection<AtlasHttpResponse<IInstallData>>.SetUrl(JoinUrl(host, InstallUrl));
            var outcome = Call<IInstallData>(Requests.CreateInstallRequest(request));
            outcome.Then(data =>
            {
                // A reply without a user, or with an empty token, leaves the current token
                // unchanged.
                if (data.User != null && !string.IsNullOrEmpty(data.User.ApiToken))
                {
                    ApiToken = data.User.ApiToken;
                }
            });
            return outcome;
        }

        public IPromise<IInitData> Init(string host, string token)
        {
            // A two-argument call binds to this overload rather than the one below, since C#
            // prefers an overload that needs no default argument.
            return Init(host, token, null);
        }

        /// <summary>
        /// Init is sent with the token given, whatever the factory holds. A good reply binds the
        /// addresses of every other call from its settings before the data is handed on.
        /// </summary>
        public IPromise<IInitData> Init(string host, string token, IDictionary<string, string> optional = null)
        {
            // Starts from the factory's default request plus any optional fields, then adds the
            // given token explicitly.
            var request = Requests.CreateDefaultRequest(optional);
            request.FormData.Add("api_token", token);
            RestConnection<AtlasHttpResponse<IInitData>>.SetUrl(JoinUrl(host, InitUrl));

            var outcome = new Promise<IInitData>();
            Send<AtlasHttpResponse<IInitData>>(request)
                .Then(response =>
                {
                    try
                    {
                        // The token is kept before the addresses are bound, so it stays set even
                        // if binding throws and the promise fails.
                        ApiToken = token;
                        RegisterUrls(response);
                        RegisterServiceUrls(response.Data.Settings);
                    }
                    catch (Exception e)
                    {
                        // A bad settings block fails the promise with the HTTP response attached,
                        // instead of throwing out of the handler.
                        outcome.ReportFail(new HttpException(response, e, false));
                        return;
                    }
                    outcome.Dispatch(response.Data);
                })
                .Fail(outcome.ReportFail);
            return outcome;
        }

        /// <summary>
        /// The addresses of the calls that RegisterUrls does not bind; a settings part that is
        /// absent leaves its calls unbound.
        /// </summary>
        private static void RegisterServiceUrls(IConfiguration settings)
        {
            // Each address is this base plus a relative path, joined as plain strings with no
            // slash handling, unlike JoinUrl.
            var baseUrl = settings.BaseUrl;

            SetUrl<IGDPRConsentData>(baseUrl, settings.GDPRConsentUrl);
            SetUrl<IProgressionMeterCollectedData>(baseUrl, settings.ProgressionMeterCollectUrl);
            SetUrl<IRecurringRewardsUpdatesData>(baseUrl, settings.RecurringRewardsUpdatesUrl);
            // Sections that may be null are checked first; the three addresses above are read
            // straight from settings.
            if (settings.AgeValidation != null)
            {
                SetUrl<IAgeValidationData>(baseUrl, settings.AgeValidation.ValidateAgeUrl);
            }
            if (settings.RewardsConfiguration != null)
            {
                SetUrl<IRewardsCollectedData>(baseUrl, settings.RewardsConfiguration.RewardsCollectCallUrl);
                SetUrl<IUncollectedRewardsData>(baseUrl, settings.RewardsConfiguration.RewardsListUrl);
            }
            if (settings.MissionsConfiguration != null)
            {
                SetUrl<IMissionsData>(baseUrl, settings.MissionsConfiguration.ListUrl);
            }
            if (settings.TournamentSettings != null)
            {
                SetUrl<ITournamentUpdate>(baseUrl, settings.TournamentSettings.TournamentUpdatesUrl);
                SetUrl<ITournamentWinCollectedData>(baseUrl, settings.TournamentSettings.TournamentWinCollectUrl);
            }
            if (settings.Gdk != null)
            {
                SetUrl<IGdkRecoveryLogResponse>(baseUrl, settings.Gdk.GdkRecoveryLogUrl);
            }
        }

        private static void SetUrl<TData>(string baseUrl, string url) where TData : class
        {
            // A null path keeps whatever the slot held before, so a later init that lacks that
            // path does not clear it.
            if (url != null)
            {
                RestConnection<AtlasHttpResponse<TData>>.SetUrl(baseUrl + url);
            }
        }

        /// <summary>
        /// A host given with a final slash is joined without doubling it.
        /// </summary>
        private static string JoinUrl(string host, string path)
        {
            // TrimEnd removes every trailing slash, so a null host gives the path alone and a host
            // ending in two slashes loses both.
            return (host ?? string.Empty).TrimEnd('/') + path;
        }

        #endregion

        #region Calls

        public IPromise<IAfterSpinUpdateData> AfterSpinUpdate()
        {
            // The default request carries no call-specific fields; the response type alone decides
            // which address it goes to.
            return Call<IAfterSpinUpdateData>(Requests.CreateDefaultRequest());
        }

        public IPromise<ISelectedGameConfiguration> SelectGame(int id)
        {
            return Call<ISelectedGameConfiguration>(Requests.CreateSelectGameRequest(id));
        }

        public IPromise CallGeotracking()
        {
            return CallEmpty(Requests.CreateGeotrackingRequest());
        }

        public IPromise CallTutorialSeen()
        {
            // The reply data is dropped, but the typed response is still needed so this call uses
            // the tutorial-seen address slot rather than that of another default-request call.
            return Untyped(Call<ITutorialSeenData>(Requests.CreateDefaultRequest()));
        }

        public IPromise<IPaymentCreatedData> CreatePayment(CreatePaymentRequest request)
        {
            // The payment response type has its own address slot, separate from the plain response
            // for the same data type.
            return Call<PaymentAtlasHttpResponse<IPaymentCreatedData>, IPaymentCreatedData>(Requests.CreatePaymentRequest(request));
        }

        public IPromise<ICatalogData> LoadCatalog(string location = null, string type = null)
        {
            return Call<ICatalogData>(Requests.CreateLoadCatalogRequest(location, type));
        }

        public IPromise<IPaymentsConsumedData> ProcessUnconsumedPayment(ConsumePaymentRequest request)
        {
            return Call<PaymentAtlasHttpResponse<IPaymentsConsumedData>, IPaymentsConsumedData>(Requests.CreateConsumePaymentRequest(request));
        }

        public IPromise LogEvent(IEventData data)
        {
            // The promise reports only whether the post succeeded or failed.
            return CallEmpty(Requests.CreateLogEventsRequest(data));
        }

        public IPromise<IBonusesCollectedData> CollectBonuses(IEnumerable<string> bonusTypes)
        {
            return Call<IBonusesCollectedData>(Requests.CreateCollectBonusesRequest(bonusTypes));
        }

        public IPromise<IBonusesStatus> LoadBonusesStatus(IEnumerable<string> bonusTypes = null)
        {
            return Call<IBonusesStatus>(Requests.CreateLoadBonusesStatus(bonusTypes));
        }

        public IPromise ToggleSound()
        {
            // Uses the same default request as CallTutorialSeen; the different response type sends
            // it to a different address.
            return Untyped(Call<IToggleSoundData>(Requests.CreateDefaultRequest()));
        }

        public IPromise<ILeaderboard> LoadLeaderboard(IEnumerable<string> ids)
        {
            return Call<ILeaderboard>(Requests.CreateLoadLeaderboardRequest(ids));
        }

        /// <summary>
        /// The slot machine id and bet are sent as given; a null bet is left out.
        /// </summary>
        public IPromise<IProcessedSpinData> ProcessSpin(string slotMachineId, string gdmString, string userId, string bet = null)
        {
            var request = Requests.CreateProcessSpinRequest(new ProcessSpinRequest(userId, gdmString));
            // Set after the factory builds the request, so these values replace any the factory
            // gave it.
            request.SlotMachineId = slotMachineId;
            request.Bet = bet;
            return Call<IProcessedSpinData>(request);
        }

        public IPromise<IProcessedSpinData> ProcessSpin(ProcessSpinRequest request)
        {
            return Call<IProcessedSpinData>(Requests.CreateProcessSpinRequest(request));
        }

        public IPromise<IFacebookConnectedData> ConnectFacebook(ConnectFacebookRequest request)
        {
            return Call<IFacebookConnectedData>(Requests.CreateConnectFacebookRequest(request));
        }

        public IPromise SaveDeviceInfo(SaveDeviceInfoRequest request)
        {
            return CallEmpty(Requests.CreateSaveDeviceInfoRequest(request));
        }

        public IPromise AddFavouriteGame(string gameConfigurationId)
        {
            return Untyped(Call<IFavouriteGameAddedData>(Requests.CreateAddFavouriteGameRequest(gameConfigurationId)));
        }

        public IPromise RemoveFavouriteGame(string gameConfigurationId)
        {
            return Untyped(Call<IFavouriteGameRemovedData>(Requests.CreateRemoveFavouriteGameRequest(gameConfigurationId)));
        }

        public IPromise UpdatePermissions(string permissions)
        {
            return Untyped(Call<IPermissionsUpdatedData>(Requests.CreateUpdatePermissionsRequest(permissions)));
        }

        public IPromise LogError(string type, string message, IDictionary<string, string> customParams = null)
        {
            return CallEmpty(Requests.CreateLogErrorRequest(type, message, customParams));
        }

        public IPromise<IMobilePayloadSentData> SendMobilePayload(IDictionary<string, string> payload)
        {
            // The time source goes along with the payload; the parameter between them is left
            // null.
            return Call<IMobilePayloadSentData>(Requests.CreateMobilePayloadRequest(payload, null, _time));
        }

        public IPromise<IPlatformAccountDeactivatedData> DeactivatePlatformAccount()
        {
            return Call<IPlatformAccountDeactivatedData>(Requests.CreateDefaultRequest());
        }

        public IPromise<ICrmActionLoggedData> LogCrmAction(string eventType, string offerId = null, string data = null, string token = null)
        {
            return Call<ICrmActionLoggedData>(Requests.CreateLogCrmActionRequest(eventType, offerId, data, token));
        }

        public IPromise<IPromotionTriggeredData> TriggerPromotion(string promotionCode)
        {
            return Call<IPromotionTriggeredData>(Requests.CreateTriggerPromotionRequest(promotionCode));
        }

        public IPromise<IBetPlacedData> PlaceBet(PlaceBetRequest request)
        {
            return Call<IBetPlacedData>(Requests.CreatePlaceBetRequest(request));
        }

        public IPromise<IBetSettledData> SettleBet(SettleBetRequest request)
        {
            return Call<IBetSettledData>(Requests.CreateSettleBetRequest(request));
        }

        public IPromise<IJackpotWinCollectedData> CollectJackpotWin(int uncollectedWinId)
        {
            return Call<IJackpotWinCollectedData>(Requests.CreateCollectJackpotWinRequest(uncollectedWinId));
        }

        public IPromise<IJackpotsUpdate> LoadJackpots(int? gameId)
        {
            return Call<IJackpotsUpdate>(Requests.CreateLoadJackpotsRequest(gameId));
        }

        /// <summary>
        /// The timestamp of the win goes as its token.
        /// </summary>
        public IPromise<IJackpotsWinData> JackpotsWinCall(int gameId, string userId, int tierPosition, long wager, long timestamp, string session, string gameSignature)
        {
            return Call<IJackpotsWinData>(Requests.CreateJackpotsWinRequest(new JackpotsWinRequest
            {
                GameId = gameId,
                UserId = userId,
                TierPosition = tierPosition,
                Wager = wager,
                Token = timestamp,
                SessionId = session,
                GameSignature = gameSignature
            }));
        }

        public IPromise<IJackpotsWinData> JackpotsWinCall(JackpotsWinRequest request)
        {
            return Call<IJackpotsWinData>(Requests.CreateJackpotsWinRequest(request));
        }

        public IPromise<IGameUpdate> GameUpdateCall(bool globalVault = false, bool user = false, bool bonuses = false, bool jackpots = false, bool gameCategories = false, int? gameId = null, IEnumerable<string> bonusTypes = null)
        {
            // Every flag defaults to false, so a call with no arguments asks for none of the
            // parts.
            return GameUpdateCall(new GameUpdateRequest
            {
                GlobalVault = globalVault,
                User = user,
                Bonuses = bonuses,
                Jackpots = jackpots,
                GameCategories = gameCategories,
                GameId = gameId,
                BonusTypes = bonusTypes
            });
        }

        public IPromise<IGameUpdate> GameUpdateCall(GameUpdateRequest request)
        {
            return Call<IGameUpdate>(Requests.CreateGameUpdateRequest(request));
        }

        public IPromise<IAgeValidationData> ValidateAge(int age)
        {
            return Call<IAgeValidationData>(Requests.CreateValidateAgeRequest(age));
        }

        public IPromise<IGDPRConsentData> CheckGDPRConsent()
        {
            return Call<IGDPRConsentData>(Requests.CreateDefaultRequest());
        }

        public IPromise<IRewardsCollectedData> CollectRewards(IEnumerable<int> uncollectedRewardIds)
        {
            return Call<IRewardsCollectedData>(Requests.CreateCollectRewardsRequest(uncollectedRewardIds));
        }

        public IPromise<IUncollectedRewardsData> GetUncollectedRewards(IEnumerable<string> sourceTypes)
        {
            return Call<IUncollectedRewardsData>(Requests.CreateGetUncollectedRewardsRequest(sourceTypes));
        }

        public IPromise<IMissionsData> GetMissions(int? gameId)
        {
            return Call<IMissionsData>(Requests.CreateGetMissionsRequest(gameId));
        }

        public IPromise<ITournamentUpdate> TournamentUpdateCall(TournamentUpdateRequest request)
        {
            return Call<ITournamentUpdate>(Requests.CreateTournamentUpdateRequest(request));
        }

        public IPromise<ITournamentWinCollectedData> CollectTournamentWin(int uncollectedTournamentWinId)
        {
            return Call<ITournamentWinCollectedData>(Requests.CreateCollectTournamentWinRequest(uncollectedTournamentWinId));
        }

        public IPromise<IProgressionMeterCollectedData> CollectProgressionMeter(int uncollectedRewardId)
        {
            return Call<IProgressionMeterCollectedData>(Requests.CreateCollectProgressionMeterRequest(uncollectedRewardId));
        }

        public IPromise<IRecurringRewardsUpdatesData> RecurringRewardsUpdate(string recurringRewardOption, bool includeRewards)
        {
            return Call<IRecurringRewardsUpdatesData>(Requests.CreateRecurringRewardsUpdatesRequest(recurringRewardOption, includeRewards));
        }

        /// <summary>
        /// The log is filed under the game's internal name.
        /// </summary>
        public IPromise<IGdkRecoveryLogResponse> SendGdkRecoveryLog(byte[] recoveryBlob, IGameConfiguration gameConfiguration)
        {
            // gameConfiguration is dereferenced here, so a null one throws before any request is
            // built.
            return Call<IGdkRecoveryLogResponse>(Requests.CreateGdkRecoveryLogRequest(gameConfiguration.InternalName, recoveryBlob));
        }

        #endregion

        #region Sending

        private IPromise<TData> Call<TData>(HttpRequest request) where TData : class
        {
            // Plain data calls use AtlasHttpResponse of their data type, both as the response type
            // and as the address key.
            return Call<AtlasHttpResponse<TData>, TData>(request);
        }

        /// <summary>
        /// TResponse needs a parameterless constructor because Send requires one.
        /// </summary>
        private IPromise<TData> Call<TResponse, TData>(HttpRequest request)
            where TResponse : AtlasHttpResponse<TData>, new()
            where TData : class
        {
            var outcome = new Promise<TData>();
            // Only the data is passed on; the response wrapper around it is dropped.
            Send<TResponse>(request)
                .Then(response => outcome.Dispatch(response.Data))
                .Fail(outcome.ReportFail);
            return outcome;
        }

        /// <summary>
        /// For calls whose reply body is not read: each request type has its own address slot.
        /// </summary>
        private IPromise CallEmpty<TRequest>(TRequest request) where TRequest : HttpRequest
        {
            var outcome = new Promise();
            // The request type stands in for the missing data type, so each kind of empty call
            // keys its own address slot.
            Send<EmptyAtlasHttpResponse<TRequest>>(request)
                .Then(response => outcome.Dispatch())
                .Fail(outcome.ReportFail);
            return outcome;
        }

        private static IPromise Untyped<TData>(IPromise<TData> call)
        {
            var outcome = new Promise();
            // Only the success or failure of the wrapped call is passed on.
            call.Then(data => outcome.Dispatch()).Fail(outcome.ReportFail);
            return outcome;
        }

        /// <summary>
        /// Hands the connection factory the address bound to the response type, then posts.
        /// </summary>
        private IPromise<TResponse> Send<TResponse>(HttpRequest request) where TResponse : HttpResponse, new()
        {
            var url = RestConnection<TResponse>.Url;
            // With no bound address, nothing is cached before the post.
            if (url != null)
            {
                Connections.Cache<TResponse>(url);
            }
            return Connections.Post<TResponse>(request);
        }

        #endregion

        /// <summary>
        /// Reads the token of this client at each request, so a token set after install or init
        /// is sent.
        /// </summary>
        private class OwnTokenRequestFactory : AtlasRequestFactory
        {
            private readonly Atlas _atlas;

            /// <summary>
            /// Requests from this factory always name Android as the platform.
            /// </summary>
            public OwnTokenRequestFactory(Atlas atlas) : base(Platform.Android, Atlas.Version)
            {
                _atlas = atlas;
            }

            protected override string GetApiToken()
            {
                return _atlas.ApiToken;
            }
        }
    }
}
