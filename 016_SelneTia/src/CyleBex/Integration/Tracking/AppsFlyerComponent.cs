/*
 * Exposes the AppsFlyer service as a Unity component. The Service property lazily obtains an
 * AppsFlyerService built from the DataRouterComponent and PaymentsComponent on the same
 * GameObject. Every event, property and the InitializeAppsFlyer method forward to it, and Awake
 * reads Service, so the service and its init-data subscription exist once the component wakes.
 */
namespace SelneTia.CyleBex.Integration.Tracking
{
    using Infrastructure;
    using AppsFlyer;
    using Payments;
    using AppsFlyer.Impl;
    using Routing;
    using Core.Logging;
    using System;
    using UnityEngine;

    /// <summary>
    /// Monobehaviour wrapper for the Apps Flyer service
    /// </summary>
    [RequireComponent(typeof(DataRouterComponent))]
    public class AppsFlyerComponent : MonoBehaviour, IAppsFlyerService
    {
        #region Fields

        private IAppsFlyerService _service;

        #endregion

        #region Events

        /// <summary>
        /// Adding or removing a handler reads Service, so subscribing before Awake also creates the
        /// service.
        /// </summary>
        public event Action<string> DidReceiveConversionData
        {
            add => Service.DidReceiveConversionData += value;
            remove => Service.DidReceiveConversionData -= value;
        }
    
        public event Action<string> DidReceiveConversionDataWithError
        {
            add => Service.DidReceiveConversionDataWithError += value;
            remove => Service.DidReceiveConversionDataWithError -= value;
        }
    
        public event Action<string> DidFinishValidateReceipt 
        {
            add => Service.DidFinishValidateReceipt += value;
            remove => Service.DidFinishValidateReceipt -= value;
        }
    
        public event Action<string> DidFinishValidateReceiptWithError 
        {
            add => Service.DidFinishValidateReceiptWithError += value;
            remove => Service.DidFinishValidateReceiptWithError -= value;
        }
    
        public event Action<string> OnAppOpenAttribution 
        {
            add => Service.OnAppOpenAttribution += value;
            remove => Service.OnAppOpenAttribution -= value;
        }
        public event Action<string> OnAppOpenAttributionFailure 
        {
            add => Service.OnAppOpenAttributionFailure += value;
            remove => Service.OnAppOpenAttributionFailure -= value;
        }
        public event Action OnInAppBillingSuccess 
        {
            add => Service.OnInAppBillingSuccess += value;
            remove => Service.OnInAppBillingSuccess -= value;
        }
        public event Action<string> OnInAppBillingFailure 
        {
            add => Service.OnInAppBillingFailure += value;
            remove => Service.OnInAppBillingFailure -= value;
        }
        #endregion

        #region Properties

        /// <summary>
        /// The factory throws if either sibling component is missing, and only DataRouterComponent
        /// is covered by RequireComponent, so a PaymentsComponent must be added separately. It uses
        /// the router and payments constructor, so the push token and user service updates of the
        /// longer constructor are not wired here.
        /// </summary>
        public IAppsFlyerService Service =>
            _service ?? (_service = CoreTechSingleton.GetOrAddSingletonObject(() =>
                {
                    var dataRouter = GetComponent<DataRouterComponent>();
                    if (dataRouter == null)
                        throw new Exception("No data router");

                    var payments = GetComponent<PaymentsComponent>();
                    if (payments == null)
                        throw new Exception("No payments component");

                    var routerService = dataRouter.Service;
                    var paymentsService = payments.Service;
                    return new AppsFlyerService(routerService, paymentsService);
                }
            ));


        /// <summary>
        ///     Returns true if AppsFlyer service tracking has started successfully
        /// </summary>
        /// <value></value>
        public bool IsTracking => Service.IsTracking;

        /// <summary>
        /// Null until the service has started tracking.
        /// </summary>
        public Infrastructure.Tracking.IAppsFlyerTracker Tracker => Service.Tracker;
        
        #endregion

        #region Unity messages

        public void Awake()
        {
            // Log.Info receives Service as its first argument, which forces the service's creation
            // here.
            Log.Info(Service, "Initializing AppsFlyer service");
        }

        #endregion

        #region Operations

        /// <summary>
        /// Starts tracking with the given app id unless init data or an earlier call already has;
        /// an empty app id does nothing.
        /// </summary>
        public void InitializeAppsFlyer(string appId, string fcmProjectNumber = null)
        {
            Service.InitializeAppsFlyer(appId, fcmProjectNumber);
        }

        #endregion
    }
}
