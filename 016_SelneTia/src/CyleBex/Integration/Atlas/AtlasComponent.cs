/*
 * A Unity component that gives scenes one entry point to the Atlas backend by forwarding calls to
 * an AtlasService. The service is built lazily from the routing, NewRelic and timer dependencies,
 * then cached. Every instance call and explicit IAtlasService member delegates to that cached
 * service, and each returns the service's promise unchanged. The public static properties read and
 * write AtlasService's static members instead, so code can use them without a component reference.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;
using SelneTia.CyleBex.Integration.Atlas.Impl;
using SelneTia.CyleBex.Integration.NewRelic;
using SelneTia.CyleBex.Integration.Routing;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.Atlas
{
    [RequireComponent(typeof(DataRouterComponent))]
    [RequireComponent(typeof(Scheduler))]
    [RequireComponent(typeof(NewRelicComponent))]
    public partial class AtlasComponent: MonoBehaviour, IAtlas, IAtlasService
    {
        private IAtlasService _service;
        private static IAtlas _atlas;

        public string ApiToken
        {
            get { return Service.ApiToken; }
        }

        /// <summary>
        /// The service is created on first access and reused afterwards. It does not depend on
        /// Awake having run, because the getter resolves its own dependencies.
        /// </summary>
        public IAtlasService Service
        {
            get
            {
                if (_service == null)
                {
                    // A value assigned in the inspector takes precedence. Only a null field falls
                    // back to the sibling component, and the result is written back so later reads
                    // see it.
                    Routers = Routers ?? GetComponent<DataRouterComponent>();
                    NewRelic = NewRelic ?? GetComponent<NewRelicComponent>();
                    // The factory passed to CoreTechSingleton builds the AtlasService. Whatever
                    // instance the call returns is stored in _service, so this lookup runs only
                    // while _service is still null. The timer argument is a factory, so the
                    // service can create a new Timer each time it invokes it.
                    _service = CoreTechSingleton.GetOrAddSingletonObject(() => new AtlasService(Routers,
                        NewRelic, ()=> new Timer()));
                }
                return _service;
            }
        }

        /// <summary>
        /// Reading Service here forces the dependencies to resolve and the service to be created
        /// when Unity wakes the component. It is then ready before other scripts call into it.
        /// </summary>
        private void Awake()
        {
            Log.Info(Service, "Initializing Atlas service");
        }

        public DataRouterComponent Routers;

        public NewRelicComponent NewRelic;

        static SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http.HttpRequest.AttachCustomTrackingObject rq;
        
        /// <summary>
        /// These static members go straight to AtlasService's statics rather than the instance in
        /// _service. The setter is private, so other classes can only read Client through this
        /// property.
        /// </summary>
        public static IAtlas Client
        {
            get { return AtlasService.Client;}
            private set { AtlasService.Client = value;}
        }

        public static String Version
        {
            get { return AtlasService.Version; }
            set { AtlasService.Version = value; }
        }

        /// <summary>
        /// The value is stored on AtlasService, so a change here applies to every AtlasService
        /// user, not just this component.
        /// </summary>
        public static int TimeoutSeconds
        {
            get { return AtlasService.TimeoutSeconds; }
            set { AtlasService.TimeoutSeconds = value; }
        }

        public static bool IsClientInitialized
        {
            get { return AtlasService.IsClientInitialized; }
        }

        /// <summary>
        /// The class already has public static properties with these names, so the interface
        /// members are implemented explicitly. Unlike the statics, they route through the Service
        /// instance.
        /// </summary>
        string IAtlasService.Version
        {
            get { return Service.Version; }
            set { Service.Version = value; }
        }

        int IAtlasService.TimeoutSeconds
        {
            get { return Service.TimeoutSeconds; }
            set { Service.TimeoutSeconds = value; }
        }

        bool IAtlasService.IsClientInitialized {
            get { return Service.IsClientInitialized; }
        }

        IAtlas IAtlasService.Client
        {
            get { return Service.Client; }
        }

        /// <summary>
        /// Some forwards cast the service to IAtlas before calling, and this is one. The optional
        /// parameters are passed through as given, so a null deviceId reaches the service as null.
        /// </summary>
        public IPromise<IInstallData> Install(String host, String deviceId = null)
        {
            return (Service as IAtlas).Install(host, deviceId);
        }

        public IPromise<IInitData> Init(String host, String apiToken)
        {
            return Service.Init(host, apiToken);
        }

        public IPromise<IAfterSpinUpdateData> AfterSpinUpdate()
        {
            return Service.AfterSpinUpdate();
        }

        public IPromise<ISelectedGameConfiguration> SelectGame(int id)
        {
            return Service.SelectGame(id);
        }

        public IPromise CallGeotracking()
        {
            return Service.CallGeotracking();
        }


        public IPromise CallTutorialSeen()
        {
            return Service.CallTutorialSeen();
        }

        public IPromise<IPaymentCreatedData> CreatePayment(CreatePaymentRequest request)
        {
            return Service.CreatePayment(request);
        }

        /// <summary>
        /// Both filters default to null and are forwarded unchanged. Any meaning of an unfiltered
        /// request is decided by the service.
        /// </summary>
        public IPromise<ICatalogData> LoadCatalog(String location = null, String type = null)
        {
            return (Service as IAtlas).LoadCatalog(location, type);
        }

        public IPromise<IPaymentsConsumedData> ProcessUnconsumedPayment(ConsumePaymentRequest request)
        {
            return Service.ProcessUnconsumedPayment(request);
        }

        public IPromise LogEvent(IEventData data)
        {
            return Service.LogEvent(data);
        }

        public IPromise<IBonusesCollectedData> CollectBonuses(IEnumerable<String> bonusTypes)
        {
            return Service.CollectBonuses(bonusTypes);
        }

        /// <summary>
        /// When bonusTypes is omitted, null is passed through rather than an empty sequence.
        /// </summary>
        public IPromise<IBonusesStatus> LoadBonusesStatus(IEnumerable<String> bonusTypes = null)
        {
            return (Service as IAtlas).LoadBonusesStatus(bonusTypes);
        }

        public IPromise ToggleSound()
        {
            return Service.ToggleSound();
        }

        public IPromise<ILeaderboard> LoadLeaderboard(IEnumerable<String> ids)
        {
            return Service.LoadLeaderboard(ids);
        }

        /// <summary>
        /// bet is optional, and a null bet reaches the service as null. The three identifiers are
        /// required positional arguments.
        /// </summary>
        public IPromise<IProcessedSpinData> ProcessSpin(string slotMachineId, string gdmString, string userId,
            String bet = null)
        {
            return (Service as IAtlas).ProcessSpin(slotMachineId, gdmString, userId, bet);
        }

        public IPromise<IFacebookConnectedData> ConnectFacebook(ConnectFacebookRequest request)
        {
            return Service.ConnectFacebook(request);
        }

        public IPromise SaveDeviceInfo(SaveDeviceInfoRequest request)
        {
            return Service.SaveDeviceInfo(request);
        }

        public IPromise AddFavouriteGame(String gameConfigurationId)
        {
            return Service.AddFavouriteGame(gameConfigurationId);
        }

        public IPromise RemoveFavouriteGame(String gameConfigurationId)
        {
            return Service.RemoveFavouriteGame(gameConfigurationId);
        }

        public IPromise UpdatePermissions(string permissions)
        {
            return Service.UpdatePermissions(permissions);
        }

        /// <summary>
        /// customParams defaults to null and is passed through without being replaced by an empty
        /// dictionary.
        /// </summary>
        public IPromise LogError(String type, String message, IDictionary<String, String> customParams = null)
        {
            return (Service as IAtlas).LogError(type, message, customParams);
        }

        public IPromise<IMobilePayloadSentData> SendMobilePayload(IDictionary<String, String> payload)
        {
            return Service.SendMobilePayload(payload);
        }

        public IPromise<IMobilePayloadSentData> SendDeeplinkMobilePayload(IDictionary<String, String> payload)
        {
            return Service.SendDeeplinkMobilePayload(payload);
        }

        public IPromise<IPlatformAccountDeactivatedData> DeactivatePlatformAccount()
        {
            return Service.DeactivatePlatformAccount();
        }

        /// <summary>
        /// Only eventType is required. offerId, data and token default to null, and the call goes
        /// through the IAtlas view of the service.
        /// </summary>
        public IPromise<ICrmActionLoggedData> LogCrmAction(string eventType, string offerId = null, string data = null,
            string token = null)
        {
            return (Service as IAtlas).LogCrmAction(eventType, offerId, data, token);
        }

        public IPromise<IPromotionTriggeredData> TriggerPromotion(String promotionCode)
        {
            return Service.TriggerPromotion(promotionCode);
        }

        public IPromise<IBetPlacedData> PlaceBet(PlaceBetRequest request)
        {
            return Service.PlaceBet(request);
        }

        public IPromise<IBetSettledData> SettleBet(SettleBetRequest request)
        {
            return Service.SettleBet(request);
        }

        public IPromise<IJackpotWinCollectedData> CollectJackpotWin(int uncollectedWinId)
        {
            return Service.CollectJackpotWin(uncollectedWinId);
        }

        /// <summary>
        /// gameId is nullable and is forwarded as is. How a null value is handled is left to the
        /// service.
        /// </summary>
        public IPromise<IJackpotsUpdate> LoadJackpots(int? gameId)
        {
            return Service.LoadJackpots(gameId);
        }

        /// <summary>
        /// All seven arguments are passed through in the same order, with no validation here. wager
        /// and timestamp are longs and are not converted.
        /// </summary>
        public IPromise<IJackpotsWinData> JackpotsWinCall(int gameId, string userId, int tierPosition, long wager, long timestamp, string session, string gameSignature)
        {
            return Service.JackpotsWinCall(gameId, userId, tierPosition, wager, timestamp, session, gameSignature);
        }

        /// <summary>
        /// Each section flag defaults to false, so a call with no arguments requests none of them.
        /// The optional gameId and bonusTypes also default to null. Every argument is forwarded
        /// through the IAtlas view of the service.
        /// </summary>
        public IPromise<IGameUpdate> GameUpdateCall(bool globalVault = false, bool user = false, bool bonuses = false, bool jackpots = false,
                                                    bool gameCategories = false, int? gameId = null, IEnumerable<string> bonusTypes = null)
        {
            return (Service as IAtlas).GameUpdateCall(globalVault, user, bonuses, jackpots, gameCategories, gameId, bonusTypes);
        }
    }
}
