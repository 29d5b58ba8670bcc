using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Async.Impl;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Purchasables;
using SelneTia.CyleBex.Domains.Purchasables.Impl;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.CyleBex.Infrastructure.Payments;
using SelneTia.CyleBex.Integration.Analytics;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Routing;
using Factory = SelneTia.CyleBex.Infrastructure.Payments.Factory;

namespace SelneTia.CyleBex.Integration.Payments.Impl
{
    /// <summary>
    /// The shop: catalogs from the server fill the store, the app store prices their products, and
    /// a purchase goes through the app store, whose receipts the server verifies. Each purchase is
    /// written in the ledger before it starts, so its catalog and offer are still known when its
    /// receipt is verified, even after a restart. The app store is made lazily, by Initialize. The
    /// app store's events are what analytics hears of payments, so the service sends none itself.
    /// </summary>
    internal class PaymentsService : IPaymentsService
    {
        private const string LedgerFile = "PaymentsLedger";
        private static readonly TimeSpan InactivePurchaseLifespan = TimeSpan.FromDays(30);

        private readonly Store _store;
        private readonly IAtlasService _atlas;
        private readonly Func<IReceiptVerifier, IAppStoreLogger, IAppStore> _createAppStore;
        private readonly IReceiptVerifier _verifier;
        private readonly IAppStoreLogger _appStoreLogger;
        private readonly ILedger _ledger;
        private IAppStore _appStore;
        private IPromise _initialization;

        /// <summary>
        /// The components' service: a store of its own, the shared app store, and no ledger.
        /// </summary>
        public PaymentsService(IAtlasService atlas, IDataRouterService router, bool isDebugScriptable)
            : this(new Store(), atlas, router, null, CreateSharedAppStore, null,
                   new ReceiptVerifier(atlas, new ApplicationContext().Platform, new DeferredCallFactory()), null, isDebugScriptable)
        {
        }

        public PaymentsService(Store store, IAtlasService atlas, IDataRouterService router, IAnalyticsEventService analytics,
                               Func<IReceiptVerifier, IAppStoreLogger, IAppStore> createAppStore, IFileManager fileManager,
                               IReceiptVerifier verifier, IAppStoreLogger appStoreLogger, bool isDebugScriptable)
        {
            _store = store;
            _atlas = atlas;
            _createAppStore = createAppStore;
            _verifier = verifier;
            _appStoreLogger = appStoreLogger;
            _ledger = fileManager == null ? null : new Ledger(fileManager, LedgerFile, InactivePurchaseLifespan);
            IsDebugScriptable = isDebugScriptable;

            // A catalog the server sends by itself updates the store as a loaded one does.
            router.Subscribe<ICatalogData>(data => UpdateStore(data));
        }

        private static IAppStore CreateSharedAppStore(IReceiptVerifier verifier, IAppStoreLogger logger)
        {
            if (Factory.AppStore == null)
            {
                Factory.CreateAppStore(verifier, logger);
            }
            return Factory.AppStore;
        }

        public event Action<IAppStoreTransaction> PaymentReadyForDelivery;

        /// <summary>
        /// A purchase the server verified: the product id and the offer id (null without one).
        /// </summary>
        public event Action<string, string> Purchased;

        /// <summary>
        /// A purchase left pending by an earlier run that was delivered now: the product id.
        /// </summary>
        public event Action<string> PurchaseRecovered;

        public IStoreReader StoreReader
        {
            get { return _store; }
        }

        public bool IsDebugScriptable { get; private set; }

        public void TurnDebugScriptableOn()
        {
            IsDebugScriptable = true;
        }

        public bool IsInitializing
        {
            get { return _initialization != null && _initialization.State == BasePromise.PromiseState.Pending; }
        }

        public bool IsResumptionRequired
        {
            get { return _appStore != null && _appStore.HasPendingPurchases; }
        }

        /// <summary>
        /// Sets the receipt check of the verifier aside, for debugging.
        /// </summary>
        public bool ShouldPreventVerification
        {
            get
            {
                var verifier = _verifier as ReceiptVerifier;
                return verifier != null && verifier.ShouldPreventVerification;
            }
            set
            {
                var verifier = _verifier as ReceiptVerifier;
                if (verifier != null)
                {
                    verifier.ShouldPreventVerification = value;
                }
            }
        }

        /// <summary>
        /// Makes the app store, then loads the catalog and has the app store price its products. A
        /// call while this runs, or after it succeeded, gets the same promise; a failed one can be
        /// tried again.
        /// </summary>
        public IPromise Initialize()
        {
            if (_initialization != null && _initialization.State != BasePromise.PromiseState.Rejected)
            {
                return _initialization;
            }

            var outcome = new Promise();
            _initialization = outcome;
            _appStore = _appStore ?? _createAppStore(new LedgerVerifier(this), _appStoreLogger);
            if (_appStore == null)
            {
                outcome.ReportFail(new PaymentException(PaymentError.NotInitialised, "No app store"));
                return outcome;
            }
            ReloadCatalog().Then(outcome.Dispatch).Fail(outcome.ReportFail);
            return outcome;
        }

        public IPromise ReloadCatalog(string location = null, string type = null)
        {
            var outcome = new Promise();
            _atlas.LoadCatalog(location, type)
                .Then(data => LoadCatalog(data).Then(outcome.Dispatch).Fail(outcome.ReportFail))
                .Fail(outcome.ReportFail);
            return outcome;
        }

        /// <summary>
        /// The catalogs of those types are replaced by what the server sends for them.
        /// </summary>
        public IPromise ReloadCatalogs(string location, IEnumerable<CatalogType> types)
        {
            var typeList = types == null ? new CatalogType[0] : types.ToArray();
            var outcome = new Promise();
            _atlas.LoadCatalog(location, string.Join(",", typeList.Select(t => t.AsString()).ToArray()))
                .Then(data => LoadCatalog(data, null, typeList).Then(outcome.Dispatch).Fail(outcome.ReportFail))
                .Fail(outcome.ReportFail);
            return outcome;
        }

        /// <summary>
        /// Puts the catalog in the store, then asks the app store for the prices of every store
        /// product and of the special product, when one is named.
        /// </summary>
        public IPromise LoadCatalog(ICatalogData catalog, string specialProductId = null, IEnumerable<CatalogType> catalogTypes = null)
        {
            _store.UpdateStore(catalog, catalogTypes);
            var outcome = new Promise();
            if (_appStore == null)
            {
                outcome.ReportFail(new PaymentException(PaymentError.NotInitialised, "Payments are not initialised"));
                return outcome;
            }

            var productIds = new List<string>(_store.StoreProductsIds);
            if (specialProductId != null && !productIds.Contains(specialProductId))
            {
                productIds.Add(specialProductId);
            }
            _appStore.RequestProducts(productIds)
                .Then(products =>
                {
                    foreach (var product in products)
                    {
                        _store.UpdateLocalizationForProduct(product.ProductId, product.LocalizedPriceString, product.LocalizedCurrencyCode, product.LocalizedPrice);
                    }
                    outcome.Dispatch();
                })
                .Fail(outcome.ReportFail);
            return outcome;
        }

        public void UpdateStore(ICatalogData catalog)
        {
            _store.UpdateStore(catalog);
        }

        public IPromise<IPaymentTransaction> Purchase(IStoreProduct product)
        {
            if (product == null)
            {
                return Failed(PaymentError.MissingProduct, "No product to buy");
            }
            return Buy(product.ProductId, product.StoreProductId, product.CatalogId, product.OfferId);
        }

        public IPromise<IPaymentTransaction> Purchase(string productId, ICatalogData catalog, string offerId = null)
        {
            var catalogId = catalog == null || catalog.Catalog == null ? null : catalog.Catalog.CatalogId;
            var product = _store.GetProductWithStoreAndCatalogId(productId, catalogId) ?? _store.GetProduct(productId);
            if (product == null)
            {
                return Failed(PaymentError.MissingProduct, "No product " + productId);
            }
            return Buy(product.ProductId, product.StoreProductId, product.CatalogId, offerId ?? product.OfferId);
        }

        public IPromise<IPaymentTransaction> Purchase(string productId)
        {
            return Purchase(_store.GetProduct(productId) ?? _store.GetProductWithStoreAndCatalogId(productId));
        }

        /// <summary>
        /// A product of the upsale catalog belongs to that catalog; any other to the general one.
        /// </summary>
        public IPromise<IPaymentTransaction> Purchase(IProduct product, ICatalog generalCatalog, ICatalog upsaleCatalog = null, string offerId = null)
        {
            if (product == null)
            {
                return Failed(PaymentError.MissingProduct, "No product to buy");
            }
            var catalog = upsaleCatalog != null && upsaleCatalog.Products != null && upsaleCatalog.Products.Contains(product)
                ? upsaleCatalog
                : generalCatalog;
            return Buy(product.ProductId, product.StoreProductId ?? product.ProductId, catalog == null ? null : catalog.CatalogId, offerId);
        }

        private IPromise<IPaymentTransaction> Buy(string productId, string storeProductId, string catalogId, string offerId)
        {
            if (_appStore == null)
            {
                return Failed(PaymentError.NotInitialised, "Payments are not initialised");
            }

            if (_ledger != null)
            {
                _ledger.Create(new LedgerEntry
                {
                    ProductId = productId,
                    StoreProductId = storeProductId,
                    CatalogId = catalogId,
                    OfferId = offerId
                });
            }

            var outcome = new Promise<IPaymentTransaction>();
            _appStore.BuyProduct(storeProductId)
                .Then(payment =>
                {
                    if (_ledger != null)
                    {
                        _ledger.Delete(new LedgerEntry { ProductId = productId, TransactionId = payment.TransactionId });
                    }
                    if (Purchased != null)
                    {
                        Purchased(productId, offerId);
                    }
                    outcome.Dispatch(payment);
                })
                .Fail(error =>
                {
                    Log.Info(this, "Purchase of {0} failed: {1}", productId, error.Message);
                    outcome.ReportFail(error);
                });
            return outcome;
        }

        /// <summary>
        /// Delivers the purchases an earlier run left pending.
        /// </summary>
        public IPromise<IResumeResult> Resume()
        {
            if (_appStore == null)
            {
                var failed = new Promise<IResumeResult>();
                failed.ReportFail(new PaymentException(PaymentError.NotInitialised, "Payments are not initialised"));
                return failed;
            }
            return _appStore.Resume();
        }

        public void ForceClosePending()
        {
            if (_appStore != null)
            {
                _appStore.ForceClosePending();
            }
        }

        /// <summary>
        /// The app store found purchases of an earlier run and delivered them: each is taken out
        /// of the ledger and reported.
        /// </summary>
        public void OnReportedRecoveredPurchases(IList<string> ids)
        {
            foreach (var id in ids)
            {
                var entry = _ledger == null ? null : _ledger.Read(id);
                if (entry != null)
                {
                    _ledger.Delete(entry);
                }
                if (PurchaseRecovered != null)
                {
                    PurchaseRecovered(entry == null ? id : entry.ProductId);
                }
            }
        }

        private IPromise<IPaymentTransaction> Failed(PaymentError error, string message)
        {
            var outcome = new Promise<IPaymentTransaction>();
            outcome.ReportFail(new PaymentException(error, message));
            return outcome;
        }

        private void OnPaymentReadyForDelivery(IAppStoreTransaction transaction)
        {
            if (PaymentReadyForDelivery != null)
            {
                PaymentReadyForDelivery(transaction);
            }
        }

        /// <summary>
        /// The verifier handed to the app store: it finds the catalog and offer of a receipt's
        /// product in the ledger and has the service's verifier check the receipt with them; a
        /// receipt the server accepted is ready for delivery.
        /// </summary>
        private class LedgerVerifier : IReceiptVerifier, IProductMetadata
        {
            private readonly PaymentsService _service;
            private ILedgerEntry _entry;

            public LedgerVerifier(PaymentsService service)
            {
                _service = service;
            }

            public string CatalogId { get { return _entry.CatalogId; } }
            public string OfferId { get { return _entry.OfferId; } }
            public string InternalProductId { get { return _entry.ProductId; } }

            public IPromise<IPaymentTransaction> VerifyTransaction(IAppStoreTransaction transaction, IProductMetadata metadata = null)
            {
                var verified = _service._verifier.VerifyTransaction(transaction, metadata ?? Find(transaction));
                verified.Then(payment => _service.OnPaymentReadyForDelivery(transaction));
                return verified;
            }

            public IPromise<IEnumerable<IPaymentTransaction>> VerifyResumedTransaction(IAppStoreTransaction transaction, IProductMetadata metadata = null)
            {
                var verified = _service._verifier.VerifyResumedTransaction(transaction, metadata ?? Find(transaction));
                verified.Then(payments => _service.OnPaymentReadyForDelivery(transaction));
                return verified;
            }

            private IProductMetadata Find(IAppStoreTransaction transaction)
            {
                if (_service._ledger == null)
                {
                    return null;
                }
                var entry = _service._ledger.Read(transaction.TransactionId) ?? _service._ledger.Read(transaction.Product.ProductId);
                if (entry == null)
                {
                    return null;
                }
                return new LedgerVerifier(_service) { _entry = entry };
            }
        }
    }
}
