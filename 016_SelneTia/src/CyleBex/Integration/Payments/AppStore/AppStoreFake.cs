/*
 * Stands in for the app store during scripted runs. Each request creates a promise and hands it to
 * a PromiseResultDriver on the "Payments" channel, which is fed ScriptedAsyncPayload messages from
 * the data router. PaymentResultFactory builds those payloads: stub products, transactions and
 * resume results with fixed values, or an ArgumentException for failure cases. Resume also records
 * whether purchases are still pending.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Payments;
using SelneTia.CyleBex.Infrastructure.Utility.Driver;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration.Payments.AppStore
{
    public class AppStoreFake : IAppStore
    {
        public const string Channel = "Payments";
        /// <summary>
        /// Shared by all requests; both the payloads queued from the router and the promises handed
        /// in go through it.
        /// </summary>
        private readonly PromiseResultDriver _driver;

        public AppStoreFake(IDataRouterService router)
        {
            _driver = new PromiseResultDriver(Channel);
            // Subscribes by type, so any ScriptedAsyncPayload published on the router reaches the
            // driver's queue.
            router.Subscribe<ScriptedAsyncPayload>(_driver.Enqueue);
        }

        public event Action<string> PaymentDeferred;
        public event Action<IList<string>> PaymentRecovered;
        public event Action<string> PaymentComplete;
        public event Action<string> PaymentCancelled;
        public event Action<string> PaymentPending;
        public event Action<string> PaymentFailed;
        public event Action<int, int, int> ResumptionCompleted;
        public event Action<int, int, int> ResumptionFailed;
        public event Action<string> PaymentStarted;

        public IPromise<ICollection<IAppStoreProduct>> RequestProducts(ICollection<string> productIds)
        {
            // The products are not built here; the promise is handed to the driver, which is fed
            // payloads such as those from CreateProductRequestSuccessPayload.
            var promise = new Promise<ICollection<IAppStoreProduct>>();
            _driver.Drive(promise);
            return promise;
        }

        public IPromise<IPaymentTransaction> BuyProduct(string productId)
        {
            var promise = new Promise<IPaymentTransaction>();
            _driver.Drive(promise);
            return promise;
        }

        public IPromise<IResumeResult> Resume()
        {
            var promise = new Promise<IResumeResult>();
            // Handlers are attached before driving, so the flag updates when the promise settles.
            // A result sets it from ArePurchasesPending, and a failure sets it to true.
            promise.Then(result => HasPendingPurchases = result.ArePurchasesPending)
                .Fail(error => HasPendingPurchases = true);
            _driver.Drive(promise);
            return promise;
        }

        /// <summary>
        /// Callers can also set this; a settled Resume overwrites it.
        /// </summary>
        public bool HasPendingPurchases { get; set; }
        /// <summary>
        /// Has an empty body, so the pending state stays as Resume or a caller left it.
        /// </summary>
        public void ForceClosePending()
        {
        }

        protected virtual void OnPaymentDeferred(string obj)
        {
            // Copies the delegate first, so an unsubscribe between the null check and the call
            // cannot leave a null to invoke. The other raisers follow the same pattern.
            var handler = PaymentDeferred;
            if (handler != null) handler(obj);
        }

        protected virtual void OnPaymentRecovered(IList<string> obj)
        {
            var handler = PaymentRecovered;
            if (handler != null) handler(obj);
        }

        protected virtual void OnPaymentComplete(string obj)
        {
            var handler = PaymentComplete;
            if (handler != null) handler(obj);
        }

        protected virtual void OnPaymentCancelled(string obj)
        {
            var handler = PaymentCancelled;
            if (handler != null) handler(obj);
        }

        protected virtual void OnPaymentPending(string obj)
        {
            var handler = PaymentPending;
            if (handler != null) handler(obj);
        }

        protected virtual void OnPaymentFailed(string obj)
        {
            var handler = PaymentFailed;
            if (handler != null) handler(obj);
        }

        protected virtual void OnResumptionCompleted(int arg1, int arg2, int arg3)
        {
            var handler = ResumptionCompleted;
            if (handler != null) handler(arg1, arg2, arg3);
        }

        protected virtual void OnResumptionFailed(int arg1, int arg2, int arg3)
        {
            var handler = ResumptionFailed;
            if (handler != null) handler(arg1, arg2, arg3);
        }

        protected virtual void OnPaymentStarted(string arg1)
        {
            var handler = PaymentStarted;
            if (handler != null) handler(arg1);
        }
    }

    /// <summary>
    /// Builds the payloads that AppStoreFake's driver consumes. Success payloads wrap stubs and
    /// failure payloads wrap an ArgumentException. All use the Payments channel except the
    /// resumption failure, which passes null.
    /// </summary>
    public class PaymentResultFactory
    {
        #region Nested Types
        private class ResumeResultStub : IResumeResult
        {
            public IEnumerable<IPaymentTransaction> DeliveredReceipts
            {
                // Each read builds a new list holding one fresh PaymentStub.
                get { return new List<IPaymentTransaction>() { new PaymentStub() }; }
            }

            public int NumberOfClosedUndeliveredReceipts { get; set; }
            public bool ArePurchasesPending { get; set; }
        }

        private class PaymentStub : IPaymentTransaction
        {
            #region Interface Members

            public float Amount { get { return 808; } }
            public string Currency { get { return "PM"; } }
            public bool Sandbox { get { return true; } }
            /// <summary>
            /// Taken from the current UTC ticks on each read, so two reads of the same stub can
            /// differ.
            /// </summary>
            public string TransactionId { get { return DateTime.UtcNow.Ticks.ToString(); } }
            public string ProductId { get { return "dummy_product_sandbox"; } }
            public bool TransactionWas { get { return true; } }
            public string MultiplierId { get { return "1337"; } }
            public float AmountInCents { get { return 1337; } }
            /// <summary>
            /// A stub purchase awards nothing.
            /// </summary>
            public IEnumerable<IAward> Awards { get { return new IAward[0]; } }
            #endregion
        }

        private class AppStoreProductStub : IAppStoreProduct
        {
            public AppStoreProductStub(string productId)
            {
                ProductId = productId;
            }

            public string ProductId { get; private set; }
            /// <summary>
            /// The description is derived from the id, so id "gems" gives "Description for product:
            /// gems". The price fields are fixed.
            /// </summary>
            public string LocalizedDescription { get { return "Description for product: " + ProductId; } }
            public string LocalizedPriceString { get { return "£808"; } }
            public string LocalizedCurrencyCode { get { return "PM"; }}
            public decimal LocalizedPrice { get { return 808m; }}
        }
        #endregion
        public static ScriptedAsyncPayload CreateProductRequestFailedPayload()
        {
            return new ScriptedAsyncPayload(new ArgumentException("App Store fetch products request failed."), AppStoreFake.Channel);
        }

        public static ScriptedAsyncPayload<ICollection<IAppStoreProduct>> CreateProductRequestSuccessPayload(IEnumerable<string> productIds)
        {
            var products = new List<IAppStoreProduct>();
            // One stub per id, in input order. An empty sequence gives an empty collection.
            foreach (var productId in productIds)
            {
                products.Add(new AppStoreProductStub(productId));
            }
            return new ScriptedAsyncPayload<ICollection<IAppStoreProduct>>(products, AppStoreFake.Channel);
        }

        public static ScriptedAsyncPayload CreatePurchaseFailedPayload()
        {
            return new ScriptedAsyncPayload(new ArgumentException("App Store purchase failed."), AppStoreFake.Channel);
        }

        public static ScriptedAsyncPayload<IPaymentTransaction> CreatePurchaseSuccessPayload()
        {
            return new ScriptedAsyncPayload<IPaymentTransaction>(new PaymentStub(), AppStoreFake.Channel);
        }

        public static ScriptedAsyncPayload CreateResumptionFailedPayload()
        {
            return new ScriptedAsyncPayload(new ArgumentException("Resumption failed. An exception here would leave the purchases open"), null);
        }

        /// <summary>
        /// The defaults script a resume with no closed undelivered receipts and nothing pending.
        /// When this payload settles Resume's promise, HasPendingPurchases becomes false.
        /// </summary>
        public static ScriptedAsyncPayload<IResumeResult> CreateResumeResultPayload(int closedButUndelivered = 0, bool stillPendingPurchases = false)
        {
            var result = new ResumeResultStub
            {
                NumberOfClosedUndeliveredReceipts = closedButUndelivered,
                ArePurchasesPending = stillPendingPurchases
            };
            return new ScriptedAsyncPayload<IResumeResult>(result, AppStoreFake.Channel);
        }
    }
}
