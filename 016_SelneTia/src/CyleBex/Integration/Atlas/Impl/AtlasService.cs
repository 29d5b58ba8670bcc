/*
 * Wraps a shared Atlas client so that each API call's result is also broadcast on the data router,
 * and so that network outcomes are reported to New Relic. Each public call forwards to the static
 * Client and returns the same promise. On success it publishes the response through the router. On
 * failure it passes the exception to OnError, which logs it, reports HTTP failures to New Relic
 * and republishes the error. The constructor hooks the static HttpConnection success and failure
 * events and sets up the singleton DataSplitter, which republishes the non-null parts of composite
 * responses as separate messages. It also listens for player data, to copy the API token, and for
 * the first init response, to mark the client initialized.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;
using SelneTia.CyleBex.Integration.NewRelic;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration.Atlas.Impl
{
    internal partial class AtlasService : IAtlas, IAtlasService
    {
        /// <summary>
        /// The optional factory replaces the global HttpRequest tracking-object factory only when
        /// supplied; otherwise whatever factory is already set stays in place.
        /// </summary>
        public AtlasService(IDataRouterService router, INewRelicService newRelic, HttpRequest.AttachCustomTrackingObject trackingObjectFactory = null)
		{
		    _router = router;
            _newRelic = newRelic;

            // Failed requests are reported with the URL, method, status and headers. The tracking
            // object is read as a Timer, so any other type is passed on as null. Form data is
            // included only for form requests, and the raw body is sent as UTF-8 bytes, with an
            // empty string used when the body is missing.
            HttpConnection.NetworkFailure += delegate(object track, HttpRequest request, HttpResponse response)
            {
                var formRequest = request as HttpFormDataRequest;
                _newRelic.NoticeNetworkRequest(
		                                response.Url,
		                                response.HttpMethod,
		                                track as Timer,
		                                (int) response.HttpStatus,
		                                0,
		                                0,
		                                response.Headers,
		                                formRequest == null ? null : formRequest.FormData.ToObjectDictionary(),
		                                Encoding.UTF8.GetBytes(response == null || response.RawData == null ? string.Empty : response.RawData)
		                                );
            };

            // Successful requests go through the same reporting call with the same arguments, so
            // New Relic sees both outcomes in one shape.
            HttpConnection.NetworkSuccess += delegate(object track, HttpRequest request, HttpResponse response)
            {
				var formRequest = request as HttpFormDataRequest;
				_newRelic.NoticeNetworkRequest(
		                                response.Url,
		                                response.HttpMethod,
		                                track as Timer,
		                                (int) response.HttpStatus,
		                                0,
		                                0,
		                                response.Headers,
		                                formRequest == null ? null : formRequest.FormData.ToObjectDictionary(),
		                                Encoding.UTF8.GetBytes(response == null || response.RawData == null ? string.Empty : response.RawData)
		                                );
            };
			
			// Setup keeps only the first router it is given, so the splitter is wired once however
			// many services are built.
			DataSplitter.Instance.Setup(_router);

			// Every published IPlayer, including those split out of composite responses, refreshes
			// the client's API token.
			_router.Subscribe<IPlayer>(UpdateApiToken);
			// OnFirstInit removes itself on its first call, so only the first init response sets
			// the initialized flag and may trigger geotracking.
			_router.Subscribe<IInitData>(OnFirstInit);

            if (trackingObjectFactory != null)
            {
                // Assigning a static member makes this factory apply to every HttpRequest created
                // afterwards, not only to Atlas calls.
                HttpRequest.CreateTrackingObject = trackingObjectFactory;
            }
		}

		/// <summary>
		/// Republishes the parts of composite responses as their own messages, so subscribers can
		/// listen for one piece, such as the user, whichever call produced it.
		/// </summary>
		private class DataSplitter
        {
            /// <summary>
            /// Created lazily on first access; the getter has no locking, so it relies on being
            /// first reached from a single thread.
            /// </summary>
            static DataSplitter _instance;
            private DataSplitter(){}

            public static DataSplitter Instance
            {
                get
                {
                    if (_instance == null)
                    {
                        _instance = new DataSplitter();
                    }
                    return _instance;
                }
            }

            public IDataRouterService Routers { get; private set; }

            public void Setup(IDataRouterService routers)
			{
				// A second Setup call returns here without subscribing again, so handlers are
				// never registered twice. A different router passed later is ignored and gets no
				// splitting.
				if (Routers != null)
                    return;

				Routers = routers;
				Routers.Subscribe<IInitData>(InitDataSplitter);
				Routers.Subscribe<IAfterSpinUpdateData>(AfterSpinUpdateDataSplitter);
				Routers.Subscribe<IPaymentCreatedData>(PaymentCreatedDataSplitter);
				Routers.Subscribe<IPaymentsConsumedData>(PaymentsConsumedDataSplitter);
				Routers.Subscribe<IBonusesCollectedData>(BonusesCollectedDataSplitter);
				Routers.Subscribe<IRewardsCollectedData>(RewardsCollectedDataSplitter);
				Routers.Subscribe<IFacebookConnectedData>(FacebookDataSplitter);
				Routers.Subscribe<IMobilePayloadSentData>(MobilePayloadDataSentSplitter);
				Routers.Subscribe<ICrmActionLoggedData>(CrmActionLoggedDataSplitter);
				Routers.Subscribe<IPromotionTriggeredData>(PromotionTriggeredDataSplitter);
				Routers.Subscribe<IBetPlacedData>(GdkBetPlacedDataSplitter);
				Routers.Subscribe<IBetSettledData>(GdkBetSettledDataSplitter);
				Routers.Subscribe<IConfiguration>(ConfigurationDataSplitter);
                Routers.Subscribe<IJackpotWinCollectedData>(JackpotWinCollectedDataSplitter);
                Routers.Subscribe<IJackpotsWinData>(JackpotWinSplitter);
			    Routers.Subscribe<IInstallData>(InstallDataSplitter);
			    Routers.Subscribe<IGameUpdate>(GameUpdateDataSplitter);
            }

			private void InstallDataSplitter(IInstallData data)
			{
                // Install responses carry only the user part that this splitter forwards.
                Publish(data.User);
            }


			/// <summary>
			/// Init is the broadest response, so its parts are published one by one, in the order
			/// written, to subscribers of each part's type.
			/// </summary>
			private void InitDataSplitter(IInitData data)
            {
				Publish(data.Bonuses);
				Publish(data.UpsaleWheelMultipliers);
				Publish(data.AbTesting);
				Publish(data.Permissions);
				Publish(data.FacebookApiSettings);
				
				Publish(data.LoyaltyLevels);
				Publish(data.LoyaltyBonusTable);
                Publish(data.GamesConfiguration);
                // The user is published after the configuration parts above, so IPlayer
                // subscribers, UpdateApiToken among them, run after those parts have gone out.
                Publish(data.User);

                Publish(data.JackpotsTemplates);
                Publish(data.JackpotsWins);

                Publish(data.AccountStatus);
                Publish(data.Levels);
                Publish(data.Settings);
                Publish(data.Notifications);
                Publish(data.Tutorial);
                Publish(data.CommonAssets);
                Publish(data.FeedbackForm);
            }

            private void AfterSpinUpdateDataSplitter(IAfterSpinUpdateData data)
            {
				Publish(data.User);
            }

			private void PaymentCreatedDataSplitter(IPaymentCreatedData data)
			{
                Publish(data.User);
			}

            private void PaymentsConsumedDataSplitter(IPaymentsConsumedData data)
            {
                Publish(data.User);
            }

			private void BonusesCollectedDataSplitter(IBonusesCollectedData data)
			{
                Publish(data.User);
                // Collecting bonuses changes both the user's state and the bonus list, so both are
                // forwarded.
                Publish(data.Bonuses);
            }

			private void RewardsCollectedDataSplitter(IRewardsCollectedData data)
			{
                Publish(data.User);
            }

			private void FacebookDataSplitter(IFacebookConnectedData data)
			{
                Publish(data.User);
            }
			
			private void MobilePayloadDataSentSplitter(IMobilePayloadSentData data)
			{
                Publish(data.User);
                // Payload and promotion responses carry CRM data as well as the user, and each is
                // published separately.
                Publish(data.Crm);
            }
			
			private void CrmActionLoggedDataSplitter(ICrmActionLoggedData data)
			{
                Publish(data.User);
            }

			private void PromotionTriggeredDataSplitter(IPromotionTriggeredData data)
			{
                Publish(data.User);
                Publish(data.Crm);
            }

			private void GdkBetPlacedDataSplitter(IBetPlacedData data)
			{
                Publish(data.User);
            }

			private void GdkBetSettledDataSplitter(IBetSettledData data)
			{
                Publish(data.User);
                // A settled bet updates the user and the global vault, and both are republished.
                Publish(data.GlobalVault);
            }

			/// <summary>
			/// The configuration carries many independent sections; each non-null one is published
			/// so that feature modules can subscribe to their own section only.
			/// </summary>
			private void ConfigurationDataSplitter(IConfiguration data)
			{
				Publish(data.Gifts);
				Publish(data.Jackpots);
				Publish(data.Faye);
				Publish(data.Crm);
				Publish(data.Gdk);
				Publish(data.Geotracking);
				Publish(data.Teak);

				Publish(data.Bonuses);
				Publish(data.Timeout);
                Publish(data.Payments);

                Publish(data.Loyalty);

                Publish(data.AppsFlyer);
			}

		    private void JackpotWinCollectedDataSplitter(IJackpotWinCollectedData data)
		    {
                Publish(data.User);
			}

		    private void JackpotWinSplitter(IJackpotsWinData data)
		    {
                Publish(data.User);
            }

		    private void GameUpdateDataSplitter(IGameUpdate data)
		    {
                // Game updates are built from optional sections, so any section the server leaves
                // out is null and the Publish helper skips it.
                Publish(data.User);

                Publish(data.JackpotsUpdate);
                Publish(data.BonusesStatus);
                Publish(data.GamesConfiguration);
                Publish(data.GlobalVault);
                Publish(data.UncollectedRewards);
            }

            #region Helpers

            /// <summary>
            /// Null parts are dropped so that subscribers never receive null. The type argument is
            /// the property's declared type, not its runtime type, so that declared type is what
            /// the message is published as.
            /// </summary>
            private void Publish<TType>(TType data) where TType : class
            {
                if (data != null)
                {
                    Routers.Publish(data);
                }
            }

			#endregion
		}

		#region Fields
		
		/// <summary>
		/// The router given to the constructor; every instance call publishes responses and errors
		/// through it.
		/// </summary>
		private readonly IDataRouterService _router;
        private readonly INewRelicService _newRelic;


        /// <summary>
        /// Backing store for Client; it is static, so all AtlasService instances share one client.
        /// </summary>
        private static IAtlas _atlas;

        #endregion

        #region API

        public static IAtlas Client
        {
            // Creates the concrete Atlas client on first read. After a null is assigned, the next
            // read creates a fresh one.
            get { return _atlas ?? (_atlas = new SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Atlas()); }
            // Allows another IAtlas to be substituted. UpdateApiToken then stops copying tokens,
            // because it only acts on the concrete Atlas type.
            set { _atlas = value; }
        }

        public static string Version
        {
            get
            {
                return SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Atlas.Version;
            }
            set
            {
                // Replaces the last dot-and-digits group with ".0" before storing the version. For
                // example, "2.5.31" becomes "2.5.0", "2.5" becomes "2.0", and "2" or "2.5b" have
                // no match and stay unchanged.
                var regex = new Regex("\\.\\d+$");
                var version = regex.Replace(value, ".0");
                SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Atlas.Version = version;
            }
        }

        /// <summary>
        /// Reads and writes the global HttpRequest timeout, so a change affects every HTTP request
        /// made afterwards, not just Atlas ones.
        /// </summary>
        public static int TimeoutSeconds
        {
            get { return HttpRequest.GlobalTimeoutSeconds; }
            set { HttpRequest.GlobalTimeoutSeconds = value; }
        }

        /// <summary>
        /// Set only by OnFirstInit; it stays false until the first init response has been published
        /// through the router.
        /// </summary>
        public static bool IsClientInitialized { get; private set; }

        /// <summary>
        /// The explicit interface members forward to the static ones, so the instance view and the
        /// static view always share the same client, version, timeout and flag.
        /// </summary>
        IAtlas IAtlasService.Client
        {
            get { return Client; }
        }

        string IAtlasService.Version
        {
            get { return Version; }
            set { Version = value; }
        }

        int IAtlasService.TimeoutSeconds
        {
            get { return TimeoutSeconds; }
            set { TimeoutSeconds = value; }
        }

        bool IAtlasService.IsClientInitialized
        {
            get { return IsClientInitialized; }
        }

        public string ApiToken
        {
            // Reading the token can create the client on first use, through the lazy Client
            // getter.
            get { return Client.ApiToken; }
        }

        #endregion

        #region IAtlas API

        private static void UpdateApiToken(IPlayer user)
        {
            // A substituted client that is not the concrete Atlas type is left untouched.
            var atlas = Client as SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Atlas;
            // An empty or null token is ignored, so player updates without a token keep the token
            // already stored.
            if (atlas == null || string.IsNullOrEmpty(user.ApiToken))
                return;

            atlas.ApiToken = user.ApiToken;
        }

        private void OnFirstInit(IInitData data)
        {
            // Unsubscribing before the work below means a later init response cannot run this
            // again.
            _router.Unsubscribe<IInitData>(OnFirstInit);
            IsClientInitialized = true;

            // data.Settings is dereferenced directly here, so the first init response must carry
            // settings.
            if (data.Settings.Geotracking != null && data.Settings.Geotracking.Enabled)
            {
                // The returned promise is not kept; any failure still goes through OnError, via
                // CallGeotracking's own Fail handler.
                CallGeotracking();
            }
        }

        public IPromise<IInstallData> Install(string host, string deviceId = null)
        {
            var promise = Client.Install(host, deviceId);

            // Publishing the whole response lets DataSplitter republish its user part, if that
            // part is non-null.
            promise.Then((IInstallData data) =>
            {
                _router.Publish(data);
            }).Fail(OnError);

            // The caller gets the client's own promise, so its handlers attach to the same promise
            // that publishes here.
            return promise;
        }

        public IPromise<IInitData> Init(string host, string token)
        {
            var promise = Client.Init(host, token);

            promise.Then((IInitData data) =>
            {
				// Publishing init data reaches DataSplitter, this service's OnFirstInit and any
				// other IInitData subscriber; their order depends on the router.
				_router.Publish(data);
			}).Fail(OnError);

            return promise;
        }

        public IPromise<IAfterSpinUpdateData> AfterSpinUpdate()
        {
            var promise = Client.AfterSpinUpdate();

            promise.Then((IAfterSpinUpdateData data) => {
				_router.Publish(data);
			}).Fail(OnError);

            return promise;
        }

        public IPromise<ISelectedGameConfiguration> SelectGame(int id)
        {
            var promise = Client.SelectGame(id);

            promise.Then((ISelectedGameConfiguration data) =>
            {
                _router.Publish(data);
            }).Fail(OnError);

            return promise;
        }

        public IPromise CallGeotracking()
        {
            var promise = Client.CallGeotracking();

            // Calls with no result data only attach the error handler; nothing is published on
            // success.
            promise.Fail(OnError);

            return promise;
        }

        public IPromise CallTutorialSeen()
        {
            var promise = Client.CallTutorialSeen();

            promise.Fail(OnError);

            return promise;
        }

        public IPromise<IPaymentCreatedData> CreatePayment(CreatePaymentRequest request)
        {
            var promise = Client.CreatePayment(request);

            promise.Then((IPaymentCreatedData data) => {
				_router.Publish(data);
			}).Fail(OnError);

            return promise;
        }

        public IPromise<ICatalogData> LoadCatalog(string location = null, string type = null)
        {
            var promise = Client.LoadCatalog(location, type);

            promise.Then((ICatalogData data) => {
				_router.Publish(data);
			}).Fail(OnError);

            return promise;
        }

        public IPromise<IPaymentsConsumedData> ProcessUnconsumedPayment(ConsumePaymentRequest request)
        {
            var promise = Client.ProcessUnconsumedPayment(request);

            promise.Then((IPaymentsConsumedData data) =>
            {
                    _router.Publish(data);
                })
                .Fail(OnError);

            return promise;
        }

        public IPromise LogEvent(IEventData data)
        {
            var promise = Client.LogEvent(data);

            promise.Fail(OnError);

            return promise;
        }

        public IPromise<IBonusesCollectedData> CollectBonuses(IEnumerable<string> bonusTypes)
        {
            var promise = Client.CollectBonuses(bonusTypes);

            promise.Then((IBonusesCollectedData data) =>
            {
				_router.Publish(data);
			}).Fail(OnError);

            return promise;
        }

        public IPromise<IBonusesStatus> LoadBonusesStatus(IEnumerable<string> bonusTypes = null)
        {
            var promise = Client.LoadBonusesStatus(bonusTypes);

            // Only the bonus list is published, not the status wrapper, and nothing is published
            // when the list is null.
            promise.Then((IBonusesStatus data) =>
            {
                if (data.Bonuses != null)
                {
                    _router.Publish(data.Bonuses);
                }
            }).Fail(OnError);

            return promise;
        }

        public IPromise ToggleSound()
        {
            var promise = Client.ToggleSound();

            promise.Fail(OnError);

            return promise;
        }

        public IPromise<ILeaderboard> LoadLeaderboard(IEnumerable<string> ids)
        {
            var promise = Client.LoadLeaderboard(ids);

            promise.Then((ILeaderboard data) =>
            {
                _router.Publish(data);
            }).Fail(OnError);

            return promise;
        }

        public IPromise<IProcessedSpinData> ProcessSpin(string slotMachineId, string gdmString, string userId, string bet = null)
        {
            var promise = Client.ProcessSpin(slotMachineId, gdmString, userId, bet);

            promise.Then((IProcessedSpinData data) => {
				_router.Publish(data);
			}).Fail(OnError);

            return promise;
        }

        public IPromise<IFacebookConnectedData> ConnectFacebook(ConnectFacebookRequest request)
        {
            var promise = Client.ConnectFacebook(request);

            promise.Then((IFacebookConnectedData data) =>
            {
                _router.Publish(data);
            }).Fail(OnError);

            return promise;
        }

        public IPromise SaveDeviceInfo(SaveDeviceInfoRequest request)
        {
            var promise = Client.SaveDeviceInfo(request);

            promise.Fail(OnError);

            return promise;
        }


	    public IPromise AddFavouriteGame(string gameConfigurationId)
	    {
	        var promise = Client.AddFavouriteGame(gameConfigurationId);

            promise.Fail(OnError);

            return promise;
        }

        public IPromise RemoveFavouriteGame(string gameConfigurationId)
        {
            var promise = Client.RemoveFavouriteGame(gameConfigurationId);

            promise.Fail(OnError);

            return promise;
        }

        public IPromise UpdatePermissions(string permissions)
        {
            var promise = Client.UpdatePermissions(permissions);

            promise.Fail(OnError);

            return promise;
        }

        public IPromise LogError(string type, string message, IDictionary<string, string> customParams = null)
        {
            var promise = Client.LogError(type, message, customParams);

            promise.Fail(OnError);

            return promise;
        }

        public IPromise<IMobilePayloadSentData> SendMobilePayload(IDictionary<string, string> payload)
        {
            var promise = Client.SendMobilePayload(payload);

            promise
                .Then((IMobilePayloadSentData data) =>
                {
                    _router.Publish(data);
				})
                .Fail(OnError);

            return promise;
        }

        public IPromise<IMobilePayloadSentData> SendDeeplinkMobilePayload(IDictionary<string, string> payload)
        {
            // Uses the same client call as SendMobilePayload but publishes differently. The
            // response is not published as IMobilePayloadSentData, so the splitter's handler for
            // that type does not run for deeplinks.
            var promise = Client.SendMobilePayload(payload);

            promise
                .Then((IMobilePayloadSentData data) =>
                {
                    _router.Publish(data.User);
                    // The CRM part is wrapped in a PromotionCrm and published as IPromotionCrm, so
                    // deeplink CRM data reaches promotion subscribers rather than mobile-payload
                    // subscribers.
                    _router.Publish<IPromotionCrm>(new PromotionCrm {Crm = data.Crm});

                })
                .Fail(OnError);

            return promise;
        }

        public IPromise<IPlatformAccountDeactivatedData> DeactivatePlatformAccount()
        {
            var promise = Client.DeactivatePlatformAccount();

            promise
                .Then((IPlatformAccountDeactivatedData data) =>
                {
                    _router.Publish(data);
                })
                .Fail(OnError);

            return promise;
        }

        #endregion

        #region API V2

        public IPromise<ICrmActionLoggedData> LogCrmAction(string eventType, string offerId = null, string data = null, string token = null)
        {
            var promise = Client.LogCrmAction(eventType, offerId, data, token);

            promise.Then((ICrmActionLoggedData response) =>
            {
                _router.Publish(response);
            }).Fail(OnError);

            return promise;
        }

        public IPromise<IPromotionTriggeredData> TriggerPromotion(string promotionCode)
        {
            var promise = Client.TriggerPromotion(promotionCode);

            promise
                .Then((IPromotionTriggeredData response) =>
                {
                    _router.Publish(response);
                })
                .Fail(OnError);

            return promise;
        }
        #endregion

        #region API V3

        public IPromise<IBetPlacedData> PlaceBet(PlaceBetRequest request)
        {
            var promise = Client.PlaceBet(request);

            promise.Then((IBetPlacedData response) =>
            {
                _router.Publish(response);
            })
            .Fail(OnError);

            return promise;
        }

        public IPromise<IBetSettledData> SettleBet(SettleBetRequest request)
        {
            var promise = Client.SettleBet(request);

            promise.Then((IBetSettledData response) =>
            {
                _router.Publish(response);
            })
            .Fail(OnError);

            return promise;
        }

        #endregion

        public IPromise<IJackpotWinCollectedData> CollectJackpotWin(int uncollectedWinId)
        {
            var promise = Client.CollectJackpotWin(uncollectedWinId);

            // Uses an inferred lambda parameter; the published type is the promise's result type,
            // IJackpotWinCollectedData, which DataSplitter subscribes to.
            promise.Then(response =>
            {
                _router.Publish(response);
            })
            .Fail(OnError);

            return promise;
        }

        #region API V4

        public IPromise<IJackpotsUpdate> LoadJackpots(int? gameId)
        {
            var promise = Client.LoadJackpots(gameId);

            promise.Then(data => {
                // IJackpotsUpdate is published directly here, while GameUpdateDataSplitter
                // publishes the same type when it arrives inside a game update.
                _router.Publish(data);
            })
                .Fail(OnError);

            return promise;
        }

        public IPromise<IJackpotsWinData> JackpotsWinCall(int gameId, string userId, int tierPosition, long wager, long timestamp, string session, string gameSignature)
        {
            var promise = Client.JackpotsWinCall(gameId, userId, tierPosition, wager, timestamp, session, gameSignature);

            promise.Then(response =>
            {
                _router.Publish(response);
            })
            .Fail(OnError);

            return promise;
        }

        public IPromise<IGameUpdate> GameUpdateCall(bool globalVault = false, bool user = false, bool bonuses = false, bool jackpots = false, bool gameCategories = false, int? gameId = null, IEnumerable<string> bonusTypes = null)
        {
            // The flags and filters are passed straight to the client; only the sections it
            // returns reach the splitter.
            var promise = Client.GameUpdateCall(globalVault, user, bonuses, jackpots, gameCategories, gameId , bonusTypes);

            promise.Then(response =>
            {
                _router.Publish(response);
            })
            .Fail(OnError);

            return promise;
        }

        #endregion

        #region Helpers


        /// <summary>
        /// Every Fail handler above points here, so all Atlas call failures go through this one
        /// path.
        /// </summary>
        public void OnError(Exception error)
        {
            Log.Warn(this ,"Atlas Error: {0}", error.Message);

            // Errors that are not HTTP exceptions skip the New Relic report and are published
            // once, typed as Exception.
            var httpEx = error as HttpException;

            if (httpEx == null)
            {
                _router.Publish(error);
                return;
            }

            // The timer is taken from the failed response's tracking object; it is null when that
            // object is not a Timer.
            var r = httpEx.Response.CustomTrackingObject as Timer;

            // The version check comes first, so the AtlasException branch is reached only for
            // errors that are not VersionRequiredException.
            var versionReqEx = error as VersionRequiredException;
            if (versionReqEx != null)
            {
                _router.Publish(versionReqEx);
                // The version-required and Atlas branches report the exception's own URL and
                // method with the bare message.
                _newRelic.NoticeNetworkFailure(versionReqEx.Url, versionReqEx.HttpMethod, r, versionReqEx.Response.HttpStatus, httpEx.Message);
            }
            else
            {
                var atlasEx = error as AtlasException;

                if (atlasEx != null)
                {
                    _router.Publish(atlasEx);
                    _newRelic.NoticeNetworkFailure(atlasEx.Url, atlasEx.HttpMethod, r, atlasEx.Response.HttpStatus, httpEx.Message);
                }
                else
                {
                    // Other HTTP errors report the response's URL and method, with the status
                    // placed in front of the message as "status - message".
                    _newRelic.NoticeNetworkFailure(httpEx.Response.Url, httpEx.Response.HttpMethod, r, httpEx.Response.HttpStatus, string.Format("{0} - {1}", httpEx.Response.HttpStatus, httpEx.Message));
                }
            }


            // The same object is published again, typed as Exception. Version-required and Atlas
            // errors therefore reach both their specific subscribers and Exception subscribers,
            // while other HTTP errors reach only Exception subscribers.
            _router.Publish(error);
        }

        #endregion
    }
}
