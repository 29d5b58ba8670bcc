/*
 * Builds and holds the client's services, wiring them to Unity lifecycle hooks and to shared
 * helpers such as one scheduler, one clock, one update controller and one data router. Init fills
 * three type-keyed dictionaries in a single fixed pass. Many later registrations read earlier ones
 * back through properties like Router, User and Atlas, so a service must be registered before
 * anything that reads it. Every property resolves through GetPublic, GetInfrastructure or
 * GetInternal into one shared Get, which throws for an absent required type and returns null for
 * an absent optional one.
 */
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Async.Impl;
using SelneTia.CyleBex.Core.Breadcrumb;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Bonuses.v2;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.CyleBex.Domains.Jackpots.v2;
using SelneTia.CyleBex.Domains.Loyalty;
using SelneTia.CyleBex.Domains.ProgressionMeter;
using SelneTia.CyleBex.Domains.Rewards;
using SelneTia.CyleBex.Domains.User;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.Device;
using SelneTia.CyleBex.Infrastructure.Device.Impl;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.CyleBex.Infrastructure.Networking.Reachability.Impl;
using SelneTia.CyleBex.Infrastructure.Networking.RestClient;
using SelneTia.CyleBex.Infrastructure.Networking.RestClientBridge;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;
using SelneTia.CyleBex.Infrastructure.Notifications;
using SelneTia.CyleBex.Infrastructure.OS;
using SelneTia.CyleBex.Infrastructure.Rest;
using SelneTia.CyleBex.Infrastructure.Tracking;
using SelneTia.CyleBex.Infrastructure.Zendesk.Impl;
using SelneTia.CyleBex.Integration.Analytics;
using SelneTia.CyleBex.Integration.Analytics.Impl;
using SelneTia.CyleBex.Integration.Assets;
using SelneTia.CyleBex.Integration.Assets.Impl;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Atlas.Impl;
using SelneTia.CyleBex.Integration.Bonuses.v2;
using SelneTia.CyleBex.Integration.Bonuses.v2.Impl;
using SelneTia.CyleBex.Integration.Crm;
using SelneTia.CyleBex.Integration.Crm.Impl;
using SelneTia.CyleBex.Integration.Device;
using SelneTia.CyleBex.Integration.Device.Impl;
using SelneTia.CyleBex.Integration.DeepLinking;
using SelneTia.CyleBex.Integration.DeepLinking.Impl;
using SelneTia.CyleBex.Integration.Downloader;
using SelneTia.CyleBex.Integration.Downloader.Impl;
using SelneTia.CyleBex.Integration.Facebook.Impl;
using SelneTia.CyleBex.Integration.FileManagement.Impl;
using SelneTia.CyleBex.Integration.Game.v2;
using SelneTia.CyleBex.Integration.Game.v2.Impl;
using SelneTia.CyleBex.Integration.GDPR;
using SelneTia.CyleBex.Integration.GDPR.Impl;
using SelneTia.CyleBex.Integration.IronSource.Impl;
using SelneTia.CyleBex.Integration.Jackpots.v2;
using SelneTia.CyleBex.Integration.Jackpots.v2.Impl;
using SelneTia.CyleBex.Integration.Loyalty;
using SelneTia.CyleBex.Integration.Loyalty.Impl;
using SelneTia.CyleBex.Integration.Missions.v2;
using SelneTia.CyleBex.Integration.Notifications;
using SelneTia.CyleBex.Integration.Notifications.Impl;
using SelneTia.CyleBex.Integration.NewRelic;
using SelneTia.CyleBex.Integration.NewRelic.Impl;
using SelneTia.CyleBex.Integration.Payments;
using SelneTia.CyleBex.Integration.Payments.Impl;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.Integration.Routing.Impl;
using SelneTia.CyleBex.Integration.Rewards;
using SelneTia.CyleBex.Integration.Rewards.Impl;
using SelneTia.CyleBex.Integration.Reachability;
using SelneTia.CyleBex.Integration.Reachability.Impl;
using SelneTia.CyleBex.Integration.Facebook;
using SelneTia.CyleBex.Integration.IronSource;
using SelneTia.CyleBex.Integration.Missions.v2.Impl;
using SelneTia.CyleBex.Integration.Faye;
using SelneTia.CyleBex.Integration.Faye.Impl;
using SelneTia.CyleBex.Integration.ProgressionMeter;
using SelneTia.CyleBex.Integration.ProgressionMeter.Impl;
using SelneTia.CyleBex.Integration.Session;
using SelneTia.CyleBex.Integration.Session.Impl;
using SelneTia.CyleBex.Integration.Tracking.AppsFlyer;
using SelneTia.CyleBex.Integration.Tracking.AppsFlyer.Impl;
using SelneTia.CyleBex.Integration.Tracking.Advertising.Impl;
using System;
using System.Collections.Generic;
using Application = UnityEngine.Application;
using SelneTia.CyleBex.Domains.Inventory;
using SelneTia.CyleBex.Domains.Tournaments;
using SelneTia.CyleBex.Integration.AgeVerification.Impl;
using SelneTia.CyleBex.Integration.Inventory.Impl;
using SelneTia.CyleBex.Integration.IntercomIO.Impl;
using SelneTia.CyleBex.Integration.Tournaments.Impl;
using SelneTia.CyleBex.Integration.WebView.Impl;
using SelneTia.CyleBex.Integration.AgeVerification;
using SelneTia.CyleBex.Integration.Inventory;
using SelneTia.CyleBex.Integration.IntercomIO;
using SelneTia.CyleBex.Integration.LiveOps;
using SelneTia.CyleBex.Integration.Tournaments;
using SelneTia.CyleBex.Integration.WebView;
using SelneTia.CyleBex.Integration.Zendesk;
using SelneTia.CyleBex.Integration.Zendesk.Impl;
using SelneTia.CyleBex.Integration.User;
using SelneTia.CyleBex.Integration.User.Impl;
using SelneTia.CyleBex.Plugins.Notifications;
using SelneTia.IronSource.Plugin;
using Logger = SelneTia.CyleBex.DataContracts.Logger;
using AnalyticsEventService = SelneTia.CyleBex.Integration.Analytics.Impl.AnalyticsEventService;

namespace SelneTia.CyleBex.Context {
    public class CoreTechContext : ICoreTechContext {

        public CoreTechContext() {
            // Forwards warnings raised through the DataContracts Logger event to Log.Warn, keeping
            // the sender; the handler is attached once per constructed context.
            Logger.Warn += (object src, string msg) => {
                Log.Warn(src, msg);
            };
        }

        #region Dependency Injection Containers

        /// <summary>
        /// Services exposed through the public properties, keyed by the interface type they are
        /// requested as; assigning an existing key replaces the earlier instance, so each type
        /// holds at most one service.
        /// </summary>
        private readonly IDictionary<Type, object> _container = new Dictionary<Type, object>();
        /// <summary>
        /// Helpers reachable only through GetInternal and the BreadcrumbLogger property, such as
        /// the device data provider, clock and ads loader.
        /// </summary>
        private readonly IDictionary<Type, object> _internal = new Dictionary<Type, object>();
        /// <summary>
        /// Scheduler, HTTP request factory, deferred call factory and downloader, read through
        /// GetInfrastructure.
        /// </summary>
        private readonly IDictionary<Type, object> _infrastructure = new Dictionary<Type, object>();
        /// <summary>
        /// Set from Init's argument, so it is null until Init runs.
        /// </summary>
        public string RootPath { get; private set; }

        /// <summary>
        /// Must run before any property is read: until then all three dictionaries are empty and
        /// every non-optional property throws. Steps run in dependency order, since properties such
        /// as Router, User, Atlas and AnalyticsEvents look up entries registered a few lines
        /// earlier; moving a registration below its first reader makes Init throw at that reader.
        /// </summary>
        public void Init(string productName, string version, EnvironmentType environmentType, string rootPath, IUnityLifecycle unityLifecycle, IUnityActions unityActions) {


            RootPath = rootPath;
      
            _internal[typeof(IDeviceDataProvider)] = new DeviceDataProvider();

            // One Time instance goes to the breadcrumb logger, Atlas client, age verifier,
            // inventory, notifications, CRM, tournaments and missions, so all of them read the
            // same clock.
            var time = new Time();
            _internal[typeof(ITime)] = time;
            _internal[typeof(IBreadcrumbLogger)] = new BreadcrumbLogger(time);

            // The same update controller is handed to the tournaments and missions services.
            var updater = new UpdateController();
            _internal[typeof(IUpdateController)] = updater;
                     
            // Kept for the progression meter manager built further down.
            var factory = new ExpirationTimerFactory();
            _internal[typeof(IExpirationTimerFactory)] = factory;


            // The process-wide scheduler singleton; the same instance goes to the downloader,
            // PingConnectivity, the deferred-call set-up and the native message box.
            IScheduler scheduler = Infrastructure.Jobs.Scheduler.Instance;   
            _infrastructure[typeof(IScheduler)] = scheduler;
            // Deferred calls (Faye, websocket timers) run on this scheduler; both set-ups must precede them.
            Infrastructure.Factory.Initialise(Infrastructure.Jobs.Scheduler.Instance);
            BaseDeferredCall.Initialise(Infrastructure.Jobs.Scheduler.Instance);

            // Reads the Scheduler property, which resolves the entry stored just above; this
            // connection factory is also reused by the Atlas client.
            var restConnectionFactory = new RestConnectionFactory(Scheduler);
            IHttpRequestFactory httpRequestFactory = new RestRequestFactory(restConnectionFactory);
            _infrastructure[typeof(IHttpRequestFactory)] = httpRequestFactory;

            var deferredCallFactory = new DeferredCallFactory();
            _infrastructure[typeof(IDeferredCallFactory)] = deferredCallFactory;
            
            // Stored as infrastructure and wrapped later by DownloaderService.
            _infrastructure[typeof(IDownloader)] = new DownloadScheduler(scheduler);
            // rootPath is passed unchanged to this file manager, to the analytics file manager and
            // to the CRM factory.
            _container[typeof(IFileManager)] = new FileManagerService(rootPath);
            _container[typeof(IPermissionsService)] = new PermissionsService();

			// Device comes from the provider registered in _internal at the top of Init, so that
			// entry must exist first.
			var applicationContext = new ApplicationContext {
				Environment = (environmentType),
				Device = GetInternal<IDeviceDataProvider>()
			};
			_container[typeof(IApplicationContext)] = applicationContext;
			
            var dataRouterService = new DataRouterService();
            _container[typeof(IDataRouterService)] = dataRouterService;

            PingConnectivity.Instance.Scheduler = scheduler;

            // Router resolves the data router registered just above.
            var reachability = new NetworkReachability(Router, new DeferredCallFactory());
            _container[typeof(INetworkReachability)] = reachability;

            // The persistent store is read from the application context built above.
            _container[typeof(IUserService)] = new UserService(new UserManager(), Router, applicationContext.PersistentStore);

            // NetworkReachability and User resolve the entries registered just above; productName
            // and version are passed to the service unchanged.
            var newRelicService = new NewRelicService(
                NewRelicAgentSingleton.Instance,
                Router,
                NetworkReachability,
                deferredCallFactory,
                Scheduler,
                User,
				productName,
				version
            );

            // Flushes on every late update.
            unityLifecycle.OnLateUpdate += newRelicService.Flush;
            // Only Error and Exception log entries are recorded as exception events; Warning, Log
            // and Assert messages are dropped here.
            unityLifecycle.LogMessageReceived += (condition, trace, type) => {
                switch (type) {
                    case UnityEngine.LogType.Error: 
                    case UnityEngine.LogType.Exception:
                        newRelicService.RecordExceptionEvent(condition, trace);
                        break;
                }
            };


            _container[typeof(INewRelicService)] = newRelicService;


            // The raw Atlas client shares the REST connection factory and the clock; AtlasService
            // then wraps it with the router, New Relic, the user and a timer factory from the New
            // Relic agent.
            var atlas = new Infrastructure.Networking.AtlasClient.Atlas(
                new AtlasService.Factory(applicationContext, version),
                restConnectionFactory,
                time);

            _container[typeof(IAtlasService)] = new AtlasService(
                atlas, 
                Router, 
                NewRelic,
                applicationContext,
                User,
                NewRelicAgentSingleton.CreateTimer);
            // The version is shared by every Atlas request, so it is set through the service.
            Atlas.Version = version;

            // Reads Atlas and User, so it follows the AtlasService registration.
            _container[typeof(IAgeVerifier)] = new AgeVerifierService(time, atlas, deferredCallFactory, Router, User);
            // Gets the wrapped Atlas service, while the age verifier above gets the raw client.
            _container[typeof(IInventoryService)] = new InventoryService(new InventoryManager(time, deferredCallFactory), Atlas, Router, User);

            var appInfo = new ApplicationInfoUtilsFactory();

            // Analytics is given a file manager created through FileManagerFactory from rootPath,
            // not the registered IFileManager entry.
            _container[typeof(IAnalyticsEventService)] = new AnalyticsEventService(
                Atlas,
                Router,
                FileManagerFactory.CreateFileManager(rootPath),
                appInfo.Create(),
                GetInternal<IDeviceDataProvider>()
            );

            // Device data is passed as a lambda, so the provider is looked up in _internal each
            // time the daemon invokes it rather than captured once.
            _container[typeof(IDeviceInfoDaemon)] = new DeviceInfoDaemon(
                Router, 
                Atlas,
                () => GetInternal<IDeviceDataProvider>()
            );


            // Two link parameter keys are added to the exclusion list before the service is
            // registered; Unity pause and destroy events are forwarded to it.
            var deepLinking = new DeepLinkingService(Router, Atlas);

            deepLinking.Exclusions.Add("af_deeplink");
            deepLinking.Exclusions.Add("af_dp");

            unityLifecycle.ApplicationPaused += deepLinking.OnApplicationPause;
            unityLifecycle.Destroyed += deepLinking.OnDestroy;
            _container[typeof(IDeepLinkingService)] = deepLinking;


            // The object initializer sets Analytics from the service registered above, so
            // analytics must already be in the container.
            var downloader = new DownloaderService(GetInfrastructure<IDownloader>()) {
                Analytics = AnalyticsEvents
            };

            _container[typeof(IDownloaderService)] = downloader;
            
            // FileManager and Downloader resolve the two entries registered just above.
            _container[typeof(IAssetsService)] = new AssetsService(
                FileManager, 
                Downloader
            );

            INotificationsService notifications = null;
            var notificationSettings = NotificationSettings.Instance;
            // Shares Atlas, Router and the clock; the same instance is passed straight to Intercom
            // and bonuses, and AppsFlyer later reads it back through the optional Notifications
            // property.
            notifications = new NotificationsService(
                Atlas,
                Router,
                new NotificationsClient(notificationSettings),
                time,
                true
            );
            _container[typeof(INotificationsService)] = notifications;
            _container[typeof(IIntercomService)] = new IntercomService(notifications, Router);

            var bonusesManager = new BonusManager();
            _container[typeof(IBonusService)] = new BonusService(bonusesManager, Atlas, Router, notifications, User);

            ICrmAdsLoader adsLoader = null;
			var ironSourceEvents = Infrastructure.CoreTechSingleton.GetMonoBehaviourSingletonObject<IronSourceEvents>(true);
			// The IronSource agent and event handler singletons are wrapped in one service that
			// follows application pause; its ads loader is kept in _internal and handed to the CRM
			// factory below.
			var ironSources = new IronSourceService(
				global::IronSource.Agent,
				IronSourceEventHandler.Instance,
				Atlas,
				Router,
				deferredCallFactory
			);
			unityLifecycle.ApplicationPaused += ironSources.Pause;
			_container[typeof(IIronSourceService)] = ironSources;
			adsLoader = new AdsLoader(ironSources);
			_internal[typeof(ICrmAdsLoader)] = adsLoader;

            // The store logger reports through the New Relic service, which must already be
            // registered.
            var appStoreLogger = new AppStoreLogger(NewRelic);
            _container[typeof(IPaymentsService)] = PaymentsFactory.CreateService(
                Atlas,
                Router,
                applicationContext,
                FileManager,
                NewRelic,
                AnalyticsEvents,
                appStoreLogger
            );

            // There is no web view in this build: the service shows nothing.
            _container[typeof(IWebViewService)] = new WebViewService(null);
            // No live-ops service is built: the property answers null.
            _container[typeof(ILiveOpsService)] = null;
            ICrmIframeLoader webViewLoader = null;
            // CRM reads Payments, Downloader, the ads loader and analytics, so it follows all of
            // them.
            _container[typeof(ICrmService)] = CrmFactory.CreateService(
                Atlas,
                Router,
                Payments,
                Downloader,
                adsLoader,
                AnalyticsEvents,
                webViewLoader,
                time,
                rootPath);

            // Focus changes from Unity are forwarded to Facebook; Zendesk later reads this entry
            // through the Facebook property.
            var facebook = new FacebookService(
                Router,
                Atlas,
                NewRelic,
                AnalyticsEvents,
                applicationContext
            );

            unityLifecycle.ApplicationFocused += facebook.OnApplicationFocus;
            _container[typeof(IFacebookService)] = facebook;

            // Built by its factory from the router, analytics, lifecycle and user; tournaments and
            // missions read it back through the Faye property.
            var faye = FayeFactory.CreateService(Router, AnalyticsEvents, unityLifecycle, User);
            _container[typeof(IFayeService)] = faye;

            // Shares the update controller, reachability and Faye registered above.
            _container[typeof(ITournamentsService)] = new TournamentsService(
                new TournamentsManager(time, deferredCallFactory), Atlas, Router, updater, User, reachability, Faye);

            // Registered before game updates, which read it through the Jackpots property.
            _container[typeof(IJackpotsService)] = new JackpotsService(
                new JackpotManager(),
                Atlas,
                Router,
                User
            );

            _container[typeof(IGameUpdateService)] = new GameUpdateService(
                Atlas,
                Router,
                Jackpots
            );

            // The "loyalty" setting store is opened before a persistent store of the same name is
            // created and handed to the loyalty service.
            FileManagerFactory.OpenSettingStore("loyalty", null, null);
            var loyaltyFileManager = FileManagerFactory.CreatePersistentStore("loyalty");
            _container[typeof(ILoyaltyService)] = new LoyaltyService(
                new LoyaltyManager(),
                null,
                Router,
                loyaltyFileManager,
                User
            );

            // The manager takes the expiration timer factory stored in _internal at the start of
            // Init.
            var progressionMeterManager = new Domains.ProgressionMeter.Manager(factory);
            _container[typeof(IProgressionMeterService)] = new ProgressionMeterService(
                progressionMeterManager,
                Atlas, 
                Router
            );
            
            // Built by its factory from the same update controller, clock, reachability and Faye
            // as tournaments.
            _container[typeof(IMissionsService)] =
                MissionsFactory.CreateService(Atlas, Router, updater, time, reachability, Faye, User);

            _container[typeof(IRewardsService)] = new RewardsService(
                new RewardsManager(),
                Atlas,
                Router,
                User
            );

            // The native dialog runs on the shared scheduler and is given to GDPR, which also
            // follows application pause.
            var dialog = new NativeMessageBox(scheduler);
            var gdpr = new GDPRService(Atlas, Router, dialog, null, AnalyticsEvents);

            unityLifecycle.ApplicationPaused += gdpr.OnApplicationPause;
            _container[typeof(IGDPRService)] = gdpr;

            // applicationContext.Platform and version are passed unchanged; the help center
            // MonoBehaviour singleton is set through the initializer.
            var zendesk = new ZendeskService(
                Router,
                Facebook,
                applicationContext.Platform,
                version) {
                Zendesk = CoreTechSingleton.GetMonoBehaviourSingletonObject<HelpCenter>(true)
            };

            _container[typeof(IZendeskService)] = zendesk;

            // Reads Payments and the optional Notifications property, so both must be registered
            // before this point.
            var appsFlyer = new AppsFlyerService(
                Router,
                Payments,
                Atlas,
                Notifications,
                new AppsFlyerTrackerFactory(),
                User);

            _container[typeof(IAppsFlyerService)] = appsFlyer;
            _internal[typeof(AdvertisingTrackingService)] = new AdvertisingTrackingService(Atlas, Router);

            
            Log.Debug(this, "DEPRECATED game update was selected!");
            _container[typeof(IGameUpdateService)] = new GameUpdateService(
                Atlas,
                Router,
                Jackpots
            );


            // Needs only the Unity lifecycle.
            _container[typeof(IExternalNavigationService)] = new ExternalNavigationService(unityLifecycle);
        }

        public void Dispose() {
        }
        #endregion
        #region Infrastructure Services
        /// <summary>
        /// Infrastructure properties resolve from _infrastructure and throw if Init has not stored
        /// the type.
        /// </summary>
        public IScheduler Scheduler {
            get {
                return GetInfrastructure<IScheduler>();
            }
        }

        public IHttpRequestFactory RestRequestFactory {
            get {
                return GetInfrastructure<IHttpRequestFactory>();
            }
        }

        public IDeferredCallFactory DeferredCallFactory {
            get {
                return GetInfrastructure<IDeferredCallFactory>();
            }
        }
        #endregion

        #region Platform agnostic services
        /// <summary>
        /// Resolves from _container; like every public property without true, it throws when the
        /// type was never registered.
        /// </summary>
        public IApplicationContext App {
            get {
                return GetPublic<IApplicationContext>();
            }
        }

        public INetworkReachability NetworkReachability {
            get {
                return GetPublic<INetworkReachability>();
            }
        }

        public IPermissionsService Permissions {
            get {
                return GetPublic<IPermissionsService>();
            }
        }
        public IAnalyticsEventService AnalyticsEvents {
            get {
                return GetPublic<IAnalyticsEventService>();
            }
        }

        public IAgeVerifier AgeVerifier {
            get {
                return GetPublic<IAgeVerifier>();
            }
        }

        public IBonusService Bonuses {
            get {
                return GetPublic<IBonusService>();
            }
        }

        public ICrmService Crms {
            get {
                return GetPublic<ICrmService>();
            }
        }

        public IWebViewService WebViews {
            get {
                return GetPublic<IWebViewService>();
            }
        }

        /// <summary>
        /// The key is registered with a null value, so Get finds it, skips the exception, logs the
        /// debug message and returns null.
        /// </summary>
        public ILiveOpsService LiveOps {
            get {
                return GetPublic<ILiveOpsService>();
            }
        }

        public IFacebookService Facebook {
            get {
                return GetPublic<IFacebookService>();
            }
        }

        public IFayeService Faye {
            get {
                return GetPublic<IFayeService>();
            }
        }

        public IGameUpdateService GameUpdates {
            get {
                return GetPublic<IGameUpdateService>();
            }
        }

        /// <summary>
        /// Optional: returns null instead of throwing when the type is absent; Zendesk, AppsFlyer,
        /// Notifications and IronSource resolve the same way.
        /// </summary>
        public IIntercomService Intercom {
            get {
                return GetPublic<IIntercomService>(true);
            }
        }

        public IJackpotsService Jackpots {
            get {
                return GetPublic<IJackpotsService>();
            }
        }

        public ILoyaltyService Loyalty {
            get {
                return GetPublic<ILoyaltyService>();
            }
        }

        public IMissionsService Missions {
            get {
                return GetPublic<IMissionsService>();
            }
        }

        public ITournamentsService Tournaments {
            get {
                return GetPublic<ITournamentsService>();
            }
        }

        public IRewardsService Rewards {
            get {
                return GetPublic<IRewardsService>();
            }
        }

        public IInventoryService Inventory {
            get {
                return GetPublic<IInventoryService>();
            }
        }

        public INewRelicService NewRelic {
            get {
                return GetPublic<INewRelicService>();
            }
        }

        public IPaymentsService Payments {
            get {
                return GetPublic<IPaymentsService>();
            }
        }

        public IProgressionMeterService ProgressionMeters {
            get {
                return GetPublic<IProgressionMeterService>();
            }
        }

        public IZendeskService Zendesk {
            get {
                return GetPublic<IZendeskService>(true);
            }
        }

        public IAppsFlyerService AppsFlyer {
            get {
                return GetPublic<IAppsFlyerService>(true);
            }
        }

        public IDownloaderService Downloader {
            get {
                return GetPublic<IDownloaderService>();
            }
        }

        public IAssetsService Assets {
            get {
                return GetPublic<IAssetsService>();
            }
        }

        public IAtlasService Atlas {
            get {
                return GetPublic<IAtlasService>();
            }
        }

        public IDataRouterService Router {
            get {
                return GetPublic<IDataRouterService>();
            }
        }

        public IUserService User {
            get {
                return GetPublic<IUserService>();
            }
        }

        public IGDPRService GDPR {
            get {
                return GetPublic<IGDPRService>();
            }
        }

        public IFileManager FileManager {
            get {
                return GetPublic<IFileManager>();
            }
        }

        public INotificationsService Notifications {
            get {
                return GetPublic<INotificationsService>(true);
            }
        }

        public IIronSourceService IronSource {
            get {
                return GetPublic<IIronSourceService>(true);
            }
        }

        public IExternalNavigationService ExternalNavigation {
            get {
                return GetPublic<IExternalNavigationService>();
            }
        }

        #endregion

        #region Internal services

        /// <summary>
        /// The one internal entry exposed as a public property; other internal helpers are read
        /// only through GetInternal.
        /// </summary>
        public IBreadcrumbLogger BreadcrumbLogger {
            get {
                return GetInternal<IBreadcrumbLogger>();
            }
        }

        #endregion

        #region Resolvers

        /// <summary>
        /// Public, infrastructure and internal lookups differ only in the dictionary passed to Get.
        /// </summary>
        private T GetPublic<T>(bool optional = false) where T : class {
            return Get<T>(_container, optional);
        }

        private T GetInfrastructure<T>(bool optional = false) where T : class {
            return Get<T>(_infrastructure, optional);
        }

        /// <summary>
        /// Internal rather than private, so other code in the assembly can reach the internal
        /// helpers.
        /// </summary>
        internal T GetInternal<T>(bool optional = false) where T : class {
            return Get<T>(_internal, optional);
        }

        /// <summary>
        /// Cases: a key holding a value of type T returns it; a key holding null, as for live ops,
        /// logs and returns null; an absent key with optional true also logs and returns null; an
        /// absent key without optional throws. A stored value of another type comes back as null
        /// through the as cast, without the log.
        /// </summary>
        private static T Get<T>(IDictionary<Type, object> container, bool optional = false) where T : class {
            var type = typeof(T);
            object resolved;
            // TryGetValue leaves resolved null on a miss, which is what the null check below then
            // sees for optional lookups.
            if (!container.TryGetValue(type, out resolved) && !optional)
                throw new Exception(CreateMessageForNotLocatedService(type));
            
            if (resolved == null)
                Log.Debug(null, CreateMessageForNotLocatedService(type));

            return resolved as T;
        }

        /// <summary>
        /// Shared by the exception and the debug log, e.g. "Unable to locate service" followed by
        /// the interface's full type name.
        /// </summary>
        private static string CreateMessageForNotLocatedService(Type typeOfService) {
            return $"Unable to locate service {typeOfService}";
        }




        #endregion
    }
}
