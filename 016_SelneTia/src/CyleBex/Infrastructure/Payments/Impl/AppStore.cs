using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using UnityEngine.Purchasing;

namespace SelneTia.CyleBex.Infrastructure.Payments.Impl
{
    /// <summary>
    /// The device's store through Unity IAP. The first RequestProducts starts the store with those
    /// products; later ones fetch the products it does not list yet. A purchase is verified by the
    /// server (the verifier) before the store is told it is done; a purchase the store brings that
    /// nobody asked for (one left from an earlier run, or one approved later) waits for Resume.
    /// Every stage of a payment is raised as an event.
    /// </summary>
    internal class AppStore : IAppStore, IStoreListener
    {
        private readonly IReceiptVerifier _verifier;
        private readonly IAppStoreLogger _logger;
        private readonly Queue<Product> _pendingQueue = new Queue<Product>();
        private IStoreController _controller;
        private Promise<ICollection<IAppStoreProduct>> _initialization;
        private ICollection<string> _requestedIds;
        private Promise<IPaymentTransaction> _purchase;
        private string _purchaseProductId;

        public AppStore(IReceiptVerifier verifier, IAppStoreLogger logger)
        {
            _verifier = verifier;
            _logger = logger;
        }

        /// <summary>
        /// The player's store account, for receipts that need it; none is known here.
        /// </summary>
        public static string UserId { get; set; }

        public event Action<string> PaymentDeferred;
        public event Action<IList<string>> PaymentRecovered;
        public event Action<string> PaymentComplete;
        public event Action<string> PaymentCancelled;
        public event Action<string> PaymentPending;
        public event Action<string> PaymentFailed;
        public event Action<string> PaymentStarted;
        public event Action<int, int, int> ResumptionCompleted;
        public event Action<int, int, int> ResumptionFailed;

        public bool HasPendingPurchases
        {
            get { return _pendingQueue.Count > 0; }
        }

        /// <summary>
        /// Once the store runs, the products it knows among those asked for are given.
        /// </summary>
        public IPromise<ICollection<IAppStoreProduct>> RequestProducts(ICollection<string> productIds)
        {
            if (_controller != null)
            {
                var outcome = new Promise<ICollection<IAppStoreProduct>>();
                // The products of a catalog loaded later (the piggy bank's, an offer's) are
                // fetched from the store first.
                var additional = new HashSet<ProductDefinition>(productIds
                    .Where(id => _controller.products.WithID(id) == null)
                    .Select(id => new ProductDefinition(id, id, UnityEngine.Purchasing.ProductType.Consumable)));
                if (additional.Count == 0)
                {
                    outcome.Dispatch(Products(productIds));
                }
                else
                {
                    _controller.FetchAdditionalProducts(additional, () => outcome.Dispatch(Products(productIds)),
                        reason => outcome.ReportFail(new AppStoreException(reason)));
                }
                return outcome;
            }
            if (_initialization != null)
            {
                return _initialization;
            }

            _initialization = new Promise<ICollection<IAppStoreProduct>>();
            _requestedIds = productIds;
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var productId in productIds)
            {
                builder.AddProduct(productId, UnityEngine.Purchasing.ProductType.Consumable);
            }
            UnityPurchasing.Initialize(this, builder);
            return _initialization;
        }

        private ICollection<IAppStoreProduct> Products(ICollection<string> productIds)
        {
            return _controller.products.all
                .Where(product => productIds.Contains(product.definition.id))
                .Select(product => (IAppStoreProduct) new AppStoreProduct(product))
                .ToList();
        }

        public IPromise<IPaymentTransaction> BuyProduct(string productId)
        {
            var outcome = new Promise<IPaymentTransaction>();
            if (_controller == null)
            {
                outcome.ReportFail(new AppStoreException(AppStoreError.NotInitialised, "The store is not initialised"));
                return outcome;
            }
            if (_purchase != null)
            {
                outcome.ReportFail(new AppStoreException(AppStoreError.ExistingPurchasePending, "A purchase is in progress"));
                return outcome;
            }

            _purchase = outcome;
            _purchaseProductId = productId;
            Raise(PaymentStarted, productId);
            _controller.InitiatePurchase(productId);
            return outcome;
        }

        /// <summary>
        /// Verifies the purchases waiting; the result tells how many were delivered and how many
        /// still wait.
        /// </summary>
        public IPromise<IResumeResult> Resume()
        {
            var outcome = new Promise<IResumeResult>();
            if (_controller == null)
            {
                outcome.ReportFail(new AppStoreException(AppStoreError.NotInitialised, "The store is not initialised"));
                return outcome;
            }

            var waiting = _pendingQueue.Count;
            var verification = new VerifyDeferredPaymentPromise(_controller, _verifier, _pendingQueue);
            verification.Then((delivered, pending, arePending) =>
            {
                if (delivered.Count > 0 && PaymentRecovered != null)
                {
                    PaymentRecovered(delivered.Select(payment => payment.ProductId).ToList());
                }
                if (ResumptionCompleted != null)
                {
                    ResumptionCompleted(waiting, delivered.Count, pending.Count);
                }
                outcome.Dispatch(verification);
            });
            verification.Fail(error =>
            {
                if (ResumptionFailed != null)
                {
                    ResumptionFailed(waiting, 0, waiting);
                }
                outcome.ReportFail(error);
            });
            verification.Verify();
            return outcome;
        }

        /// <summary>
        /// Tells the store every waiting purchase is done, delivered or not.
        /// </summary>
        public void ForceClosePending()
        {
            while (_pendingQueue.Count > 0)
            {
                var product = _pendingQueue.Dequeue();
                _logger?.RecordEvent("payment_force_closed", new Dictionary<string, object> { { "product", product.definition.id } });
                if (_controller != null)
                {
                    _controller.ConfirmPendingPurchase(product);
                }
            }
        }

        #region IStoreListener

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
            _initialization.Dispatch(Products(_requestedIds));
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            var exception = new AppStoreException(error);
            _logger?.RecordException(exception);
            var initialization = _initialization;
            // A later request may try again.
            _initialization = null;
            initialization.ReportFail(exception);
        }

        /// <summary>
        /// The store is told the purchase is done only once the server has verified it.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            var product = e.purchasedProduct;
            if (_purchase == null || product.definition.id != _purchaseProductId)
            {
                // Nobody is buying this one now: it waits for Resume.
                _pendingQueue.Enqueue(product);
                Raise(PaymentDeferred, product.definition.id);
                return PurchaseProcessingResult.Pending;
            }

            var purchase = _purchase;
            _purchase = null;
            Raise(PaymentPending, product.definition.id);
            _verifier.VerifyTransaction(new AppStoreTransaction(product, UserId))
                .Then(payment =>
                {
                    _controller.ConfirmPendingPurchase(product);
                    Raise(PaymentComplete, product.definition.id);
                    purchase.Dispatch(payment);
                })
                .Fail(error =>
                {
                    // Unverified, the purchase stays open at the store and waits for Resume.
                    _pendingQueue.Enqueue(product);
                    _logger?.RecordException(error);
                    Raise(PaymentFailed, product.definition.id);
                    purchase.ReportFail(error);
                });
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            var productId = product == null ? _purchaseProductId : product.definition.id;
            Raise(reason == PurchaseFailureReason.UserCancelled ? PaymentCancelled : PaymentFailed, productId);
            var purchase = _purchase;
            _purchase = null;
            if (purchase != null)
            {
                purchase.ReportFail(new AppStoreException(reason));
            }
            else
            {
                Log.Warn(this, "Purchase of {0} failed with none in progress: {1}", productId, reason);
            }
        }

        #endregion

        private static void Raise(Action<string> handler, string productId)
        {
            if (handler != null)
            {
                handler(productId);
            }
        }
    }
}
