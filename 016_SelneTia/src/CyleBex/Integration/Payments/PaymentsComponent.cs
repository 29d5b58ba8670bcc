using SelneTia.CyleBex.DataContracts;
using System.Collections.Generic;
using SelneTia.CyleBex.Domains.Purchasables;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.Payments;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Payments.Impl;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using System;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.Payments
{
	/// <summary>
	/// A component that sets up payments initializes
	/// and starts the payments service.
	/// </summary>
	[RequireComponent(typeof(DataRouterComponent))]
	[RequireComponent(typeof (AtlasComponent))]
	public sealed class PaymentsComponent : MonoBehaviour, IPaymentsService
	{
        #region Singleton

        /// <summary>
        /// A singleton instance of the payments service.
        /// </summary>
        public static IPaymentsService Component { get; private set; }

        private IPaymentsService _service;

        /// <summary>
        /// The data router used by the payments service.
        /// </summary>
        public DataRouterComponent Router;

        /// <summary>
        /// Returns the singleton service instance
        /// as described by the interface.
        /// </summary>
        public IPaymentsService Service
	    {
	        get
	        {
	            if (_service == null)
	            {
	                // Falls back to the required sibling DataRouterComponent when none was
	                // assigned in the inspector.
	                Router = Router ?? GetComponent<DataRouterComponent>();

	                // The backend context the bootstrapper stored already runs the program's
	                // payments service (its store, ledger and app store): that one is handed on.
	                var context = ApplicationConfigurationStorage.Instance.CoreTechContext;
	                if (context != null)
	                {
	                    _service = context.Payments;
	                }
	                else if (Component == null)
	                {
	                    // Only the first component to run creates the service; the factory runs
	                    // inside the shared singleton lookup, so Router must be resolved before
	                    // this call.
	                    _service = CoreTechSingleton.GetOrAddSingletonObject(
                            () =>
                            {
                                var atlas = GetComponent<AtlasComponent>().Service;
                                // The third argument is passed as false for every service built
                                // here.
                                return new PaymentsService(atlas, Router.Service, false);
                            }
                        );
	                    // Publishing to the static lets later components reuse this instance
	                    // rather than build a second PaymentsService.
	                    Component = _service;
	                }
	                else
	                {
	                    // Another component already created the service, so this one shares it and
	                    // its Router field goes unused here.
	                    _service = Component;
	                }
	            }

	            return _service;
	        }
	    }

        #endregion Singleton

		/// <summary>
		/// Unity event that creates the service and logs its initialization.
		/// </summary>
		public void Awake()
		{
            // Reading Service forces creation on Awake, so the service exists before other scripts
            // subscribe or call into it.
            Core.Logging.Log.Info(Service, "Initializing Payments service");
		}

        #region IPaymentsService

        /// <summary>
        /// Read-only access to the product store..
        /// </summary>
        public IStoreReader StoreReader
        {
            get { return Service.StoreReader; }
        }

        /// <summary>
        /// Initiates recovery of app store transactions.
        /// Transactions are recovered and raised via the <see cref="PaymentReadyForDelivery"/> event
        /// which may occur synchronously or asynchronously at the discretion of the platform.
        /// Transactions will be closed at the appropriate time.
        /// </summary>
        /// <returns>Promise for async completion.</returns>
        public IPromise Initialize()
        {
            return Service.Initialize();
        }

        /// <summary>
        /// Loads product data and pending transactions that need to resumed.
        /// </summary>
        /// <returns>Promise for async completion.</returns>
		public IPromise ReloadCatalog(string location = null, string type = null)
	    {
            return Service.ReloadCatalog(location, type);
	    }

        /// <summary>
        /// Loads product data and pending transactions that need to resumed.
        /// </summary>
        /// <returns>Promise for async completion.</returns>
	    public IPromise LoadCatalog(ICatalogData catalog, string specialProductId = null, IEnumerable<CatalogType> catalogTypes = null)
	    {
            return Service.LoadCatalog(catalog, specialProductId, catalogTypes);
	    }

	    public IPromise ReloadCatalogs(string location, IEnumerable<CatalogType> types)
	    {
            return Service.ReloadCatalogs(location, types);
	    }

		public IPromise<IPaymentTransaction> Purchase(IProduct product, ICatalog generalCatalog, ICatalog upsaleCatalog = null, string offerId = null)
		{
            return Service.Purchase(product, generalCatalog, upsaleCatalog, offerId);
		}

        public event Action<string, string> Purchased
        {
            add { Service.Purchased += value; }
            remove { Service.Purchased -= value; }
        }

        public event Action<string> PurchaseRecovered
        {
            add { Service.PurchaseRecovered += value; }
            remove { Service.PurchaseRecovered -= value; }
        }

        /// <summary>
        /// Initiate a purchase of <paramref name="product"/>.
        /// </summary>
        /// <param name="product">Product to be purchased.</param>
        /// <returns>Async promise for operation.</returns>
		public IPromise<IPaymentTransaction> Purchase(IStoreProduct product)
		{
            return Service.Purchase(product);
		}

        /// <summary>
        /// Initiate a purchase of <paramref name="productId"/>.
        /// If no product is found, then the <paramref name="catalog"/> will be
        /// loaded and resume pending transactions.
        /// </summary>
        /// <param name="productId">Product to be purchased.</param>
        /// <param name="catalog">Catalog that structures product data.</param>
        /// <param name="offerId">Optional offer the purchase belongs to.</param>
        /// <returns>The async action promise.</returns>
		public IPromise<IPaymentTransaction> Purchase(string productId, ICatalogData catalog, string offerId = null)
		{
            return Service.Purchase(productId, catalog, offerId);
		}

        /// <summary>
        /// Initiate a purchase of <paramref name="productId"/>.
        /// The store must already be initialized.
        /// </summary>
        /// <param name="productId">Product to be purchased.</param>
        /// <returns>Async promise for operation.</returns>
		public IPromise<IPaymentTransaction> Purchase(string productId)
		{
            return Service.Purchase(productId);
		}
        
        /// <summary>
        /// Resumes any pending transactions for the active store catalog.
        /// </summary>
        /// <returns>The asynchronous promise for resumption.</returns>
		public IPromise<IResumeResult> Resume()
		{
            return Service.Resume();
		}

        /// <summary>
        /// Returns true if a resumption is still in progress.
        /// </summary>
        public bool IsResumptionRequired
        {
            get { return Service.IsResumptionRequired; }
        }

        /// <summary>
        /// Indicates if payments is initializing which can be useful
        /// for checking if initialize was able to bail out silently
        /// so that we can prevent duplicate initializes.
        /// </summary>
        public bool IsInitializing
        {
            get { return Service.IsInitializing; }
        }

        /// <summary>
        /// Emitted when a new transaction is ready for delivery of the product 
        /// and has not already been commited. Once the transaction has been delivered,
        /// it should be commited.
        /// </summary>
        public event Action<IAppStoreTransaction> PaymentReadyForDelivery
        {
            // Handlers attach to the shared service, so they keep firing after this component is
            // destroyed until removed.
            add { Service.PaymentReadyForDelivery += value; }
            remove { Service.PaymentReadyForDelivery -= value; }
        }

        #endregion IPaymentsService

        public void DebugUpdateProductStore(ICatalogData catalog)
        {
            // The debug helpers act only on the concrete PaymentsService; any other implementation
            // makes them do nothing.
            var service = Service as PaymentsService;
            if(service != null)
                service.UpdateStore(catalog);
        }

        public void DebugTogglePreventVerification()
        {
            const bool shouldPreventVerification = true;

            var service = Service as PaymentsService;
            if (service != null)
                service.ShouldPreventVerification ^= shouldPreventVerification;
        }

        public bool IsDebugScriptable { get { return Service.IsDebugScriptable; } }

        public void TurnDebugScriptableOn()
        {
            Service.TurnDebugScriptableOn();
            // The static is reassigned in case enabling debug scripting changed what Service
            // returns, so later components pick up the same instance.
            Component = Service;
        }

        public void DebugForceClosePending()
        {
            var service = Service as PaymentsService;
            // Closes pending transactions without going through delivery; meant only for debug
            // use.
            if(service != null) service.ForceClosePending();
        }
    }
}
