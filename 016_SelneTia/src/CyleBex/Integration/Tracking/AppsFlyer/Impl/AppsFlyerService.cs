/*
 * Wraps the AppsFlyer tracker. The router and payments constructor relays every
 * AppsFlyerTrackerCallbacks event through this service's own events and subscribes StartTracking
 * to IInitData. Tracking starts either from init data carrying an AppsFlyer developer key and app
 * id, or from an explicit InitializeAppsFlyer call, and the shared _isInitialized flag lets only
 * the first of these create the tracker. After that, IAppsflyerConfiguration and IPlayer router
 * messages update the tracker's event reporting flag and user id, and the payments service feeds
 * it the store currency code and each payment ready for delivery.
 */
namespace SelneTia.CyleBex.Integration.Tracking.AppsFlyer.Impl
{
    using System;
    using Core.Logging;
    using DataContracts;
    using Routing;
    using Payments;
    using SelneTia.CyleBex.Infrastructure;
    using SelneTia.CyleBex.Infrastructure.Payments;

    /// <summary>
    /// Apps Flyer service for <see cref="Infrastructure.Tracking.AppsFlyerTracker" /> configurations
    /// </summary>
    internal class AppsFlyerService : IAppsFlyerService
    {
        #region Fields

        /// <summary>
        /// Set by whichever start path creates the tracker first and never reset, so the tracker is
        /// created at most once per instance.
        /// </summary>
        private bool _isInitialized;

        private IDataRouterService _router;

        private IPaymentsService _payments;

        /// <summary>
        /// Null until a start path creates it; the subscriptions that use it are added only after
        /// it is set.
        /// </summary>
        private Infrastructure.Tracking.IAppsFlyerTrackerInternal _tracker;

        /// <summary>
        /// Default factory; the context constructor replaces it before any tracker can be created.
        /// </summary>
        private Infrastructure.Tracking.IAppsFlyerTrackerFactory _trackerFactory = new Infrastructure.Tracking.AppsFlyerTrackerFactory();

        #endregion

        #region Constructors

        /// <summary>
        /// Does no wiring: callbacks are not relayed and init data is not awaited.
        /// </summary>
        public AppsFlyerService()
        {
        }

        public AppsFlyerService(IDataRouterService router, IPaymentsService payments)
        {
            // Configure all callbacks to relay events
            CoreTechSingleton.GetMonoBehaviourSingletonObject<AppsFlyerTrackerCallbacks>(true);
            // Instance is read only after the callbacks singleton has been requested. Every
            // handler attached below simply re-raises the matching public event.
            var callbacks = AppsFlyerTrackerCallbacks.Instance;
            callbacks.DidReceiveConversionData += OnDidReceiveConversionData;
            callbacks.DidReceiveConversionDataWithError += OnDidReceiveConversionDataWithError;
            callbacks.DidFinishValidateReceipt += OnDidFinishValidateReceipt;
            callbacks.DidFinishValidateReceiptWithError += OnDidFinishValidateReceiptWithError;
            callbacks.OnAppOpenAttribution += OnAppOpenAttributionEvent;
            callbacks.OnAppOpenAttributionFailure += OnAppOpenAttributionFailureEvent;
            callbacks.OnInAppBillingSuccess += OnInAppBillingSuccessEvent;
            callbacks.OnInAppBillingFailure += OnInAppBillingFailureEvent;

            // Wait for init data to configure the tracker
            _router = router;
            _payments = payments;
            // StartTracking stays subscribed until it receives init data with usable AppsFlyer
            // settings.
            _router.Subscribe<IInitData>(StartTracking);
        }

        /// <summary>
        /// The context's form: trackers come from the factory given, the push token of the
        /// notifications service is handed to the tracker, and the user service's player is the
        /// tracked user.
        /// </summary>
        public AppsFlyerService(IDataRouterService router, IPaymentsService payments, Atlas.IAtlasService atlas,
                                Notifications.INotificationsService notifications, Infrastructure.Tracking.IAppsFlyerTrackerFactory trackerFactory,
                                User.IUserService user)
            : this(router, payments)
        {
            // Replacing the factory after the chained constructor is enough, because the factory
            // is read only when tracking starts.
            _trackerFactory = trackerFactory;
            // Push registrations that arrive before the tracker exists, or with an empty id, are
            // dropped. The id string is passed on as its UTF-8 bytes.
            notifications.Registered += (provider, registrationId) =>
            {
                if (_tracker != null && !string.IsNullOrEmpty(registrationId))
                    _tracker.UpdatePushDeviceToken(System.Text.Encoding.UTF8.GetBytes(registrationId));
            };
            // A null player is ignored; otherwise the tracker's user id follows the user service.
            user.UserChanged += player =>
            {
                if (_tracker != null && player != null)
                    _tracker.UserId = player.PlatformAccountId;
            };
        }

        #endregion

        #region Events

        public event Action<string> DidReceiveConversionData;

        public event Action<string> DidReceiveConversionDataWithError;

        public event Action<string> DidFinishValidateReceipt;

        public event Action<string> DidFinishValidateReceiptWithError;

        public event Action<string> OnAppOpenAttribution;

        public event Action<string> OnAppOpenAttributionFailure;

        public event Action OnInAppBillingSuccess;

        public event Action<string> OnInAppBillingFailure;

        #endregion

        #region Event handlers

        /// <summary>
        /// Each handler raises its event only when it has subscribers, passing the callback's
        /// string through unchanged.
        /// </summary>
        private void OnDidReceiveConversionData(string conversionData)
        {
            DidReceiveConversionData?.Invoke(conversionData);
        }
        
        private void OnDidReceiveConversionDataWithError(string error)
        {
            DidReceiveConversionDataWithError?.Invoke(error);
        }

        private void OnDidFinishValidateReceipt(string validateResult)
        {
            DidFinishValidateReceipt?.Invoke(validateResult);
        }

        private void OnDidFinishValidateReceiptWithError(string error)
        {
            DidFinishValidateReceiptWithError?.Invoke(error);
        }

        private void OnAppOpenAttributionEvent(string validateResult)
        {
            OnAppOpenAttribution?.Invoke(validateResult);
        }

        private void OnAppOpenAttributionFailureEvent(string error)
        {
            OnAppOpenAttributionFailure?.Invoke(error);
        }

        private void OnInAppBillingSuccessEvent()
        {
            OnInAppBillingSuccess?.Invoke();
        }

        private void OnInAppBillingFailureEvent(string error)
        {
            OnInAppBillingFailure?.Invoke(error);
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Returns true if AppsFlyer service tracking has started successfully
        /// </summary>
        /// <value></value>
        public bool IsTracking => _tracker != null;

        /// <summary>
        ///     Provides access to the AppsFlyer tracker
        /// </summary>
        /// <value></value>
        public Infrastructure.Tracking.IAppsFlyerTracker Tracker => _tracker;

        #endregion

        #region Utility

        /// <summary>
        /// Handles IInitData. For example, settings with an empty DeveloperKey return before
        /// unsubscribing, so the next init data is checked again. Settings with both a key and an
        /// app id unsubscribe, pass any FCM project number to AppsFlyer, and then create the
        /// tracker unless InitializeAppsFlyer already has.
        /// </summary>
        private void StartTracking(IInitData data)
        {
            var appsFlyerSettings = data.Settings.AppsFlyer;
            Log.Info(this, "Appsflyer settings {0}", appsFlyerSettings?.AppId);
            if (appsFlyerSettings == null
                || string.IsNullOrEmpty(appsFlyerSettings.DeveloperKey)
                || string.IsNullOrEmpty(appsFlyerSettings.AppId))
                return;
            
            _router.Unsubscribe<IInitData>(StartTracking);

            var fcmProjectNumber = data.GoogleServicesConfiguration?.FcmProjectNumber;
            if (fcmProjectNumber != null)
            {
                // This runs even when the tracker already exists, because the _isInitialized check
                // comes after it.
                global::AppsFlyer.setGCMProjectNumber(fcmProjectNumber);
            }

            if (_isInitialized)
                return;
            _isInitialized = true;
            _tracker = _trackerFactory.Create(appsFlyerSettings.DeveloperKey, appsFlyerSettings.AppId, fcmProjectNumber, true);
            // The tracker starts with the init data user's PlatformAccountId and the event
            // reporting flag from the settings.
            _tracker.UserId = data.User.PlatformAccountId;
            _tracker.EventReportingEnabled = appsFlyerSettings.EventReportingEnabled;

            // These router subscriptions are added once, right after creation, so _tracker is set
            // whenever they run. They are never removed.
            _router.Subscribe<IAppsflyerConfiguration>(config =>
            {
                Log.Info(this, "Event tracking enabled {0}", config.EventReportingEnabled);
                _tracker.EventReportingEnabled = config.EventReportingEnabled;
            });

            _router.Subscribe<IPlayer>(user =>
            {
                Log.Info(this, "Update tracking user id {0}", user.PlatformAccountId);
                _tracker.UserId = user.PlatformAccountId;
            });

            // Without a payments service, currency and payment tracking are skipped, but the
            // tracker stays active.
            if (_payments == null)
                return;

            // The event arguments are ignored; the current code is read back from the store reader
            // each time.
            _payments.StoreReader.CurrencyCodeUpdated += (sender, e) => _tracker.CurrencyCode = _payments.StoreReader.CurrencyCode;

            _payments.PaymentReadyForDelivery += payment =>
            {
                Log.Info(this, "Track payment");
                // Each payment is tracked as quantity 1 at the store price of the product found by
                // its product id. If no product matches, only a warning is logged.
                var product = _payments.StoreReader.GetProductWithStoreAndCatalogId(payment.Product.ProductId);
                if (product != null)
                    _tracker.TrackPayment(product.Price.Currency, product.Price.Amount.ToString(), 1);
                else
                    Log.Warn(this, "Product not found for id {0}. Will not track to Apps Flyer", payment.Product.ProductId);
            };
        }

        /// <summary>
        /// Initializes the AppsFlyerTracker, starting up AppsFlyer tracking, per the parameters provided
        /// </summary>
        /// <param name="fcmProjectNumber"></param>
        public void InitializeAppsFlyer(string appId, string fcmProjectNumber = null)
        {
            // An empty app id or an earlier start returns without change. Otherwise this repeats
            // StartTracking after its init-data checks, but with a fixed developer key and no user
            // id, and with event reporting on until an IAppsflyerConfiguration message says
            // otherwise.
            if (string.IsNullOrEmpty(appId))
                return;
            if (_isInitialized)
                return;
            _isInitialized = true;
            _tracker = _trackerFactory.Create("APPSFLYER_DEV_KEY", appId, fcmProjectNumber, true);
            _tracker.UserId = null;
            _tracker.EventReportingEnabled = true;

            _router.Subscribe<IAppsflyerConfiguration>(config =>
            {
                Log.Info(this, "Event tracking enabled {0}", config.EventReportingEnabled);
                _tracker.EventReportingEnabled = config.EventReportingEnabled;
            });

            _router.Subscribe<IPlayer>(user =>
            {
                Log.Info(this, "Update tracking user id {0}", user.PlatformAccountId);
                _tracker.UserId = user.PlatformAccountId;
            });

            // The currency and payment wiring below matches StartTracking's.
            if (_payments == null)
                return;

            _payments.StoreReader.CurrencyCodeUpdated += (sender, e) => _tracker.CurrencyCode = _payments.StoreReader.CurrencyCode;

            _payments.PaymentReadyForDelivery += payment =>
            {
                Log.Info(this, "Track payment");
                var product = _payments.StoreReader.GetProductWithStoreAndCatalogId(payment.Product.ProductId);
                if (product != null)
                    _tracker.TrackPayment(product.Price.Currency, product.Price.Amount.ToString(), 1);
                else
                    Log.Warn(this, "Product not found for id {0}. Will not track to Apps Flyer", payment.Product.ProductId);
            };
        }
        #endregion
    }
}
