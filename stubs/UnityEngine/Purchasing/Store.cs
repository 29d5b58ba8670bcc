// Stands in for Unity IAP (UnityEngine.Purchasing): the store the program talks to, answering unpaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule
    {
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
        void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return _instance;
        }
    }

    /// <summary>
    /// The products the program hands the store before it starts.
    /// </summary>
    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> _products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ICollection<ProductDefinition> products
        {
            get { return _products; }
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            _products.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }

    /// <summary>
    /// Billing is not rebuilt. The store lists the products it was handed, with empty store data,
    /// and every purchase fails as not paid (PaymentDeclined), unless a test's own call to
    /// SetPaidForTest says otherwise. Answers come at once, inside the call that asks.
    /// </summary>
    public static class UnityPurchasing
    {
        private static bool _paidForTest;
        private static readonly List<Product> _transactionLog = new List<Product>();

        /// <summary>
        /// After the store starts, the purchases still unfinished in its log (paid, never
        /// confirmed) are handed to the listener again, as a store does at each start.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new List<Product>();
            foreach (var definition in builder.products)
            {
                products.Add(new Product(definition, new ProductMetadata(string.Empty, string.Empty, string.Empty, string.Empty, 0m)));
            }
            listener.OnInitialized(new StoreController(listener, new ProductCollection(products)), new ExtensionProvider());
            foreach (var unfinished in _transactionLog.ToArray())
            {
                var product = products.Find(p => p.definition.id == unfinished.definition.id);
                if (product == null)
                {
                    continue;
                }
                _transactionLog.Remove(unfinished);
                product.transactionID = unfinished.transactionID;
                product.receipt = unfinished.receipt;
                _transactionLog.Add(product);
                if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                {
                    _transactionLog.Remove(product);
                }
            }
        }

        /// <summary>
        /// Forgets the purchases the store has recorded.
        /// </summary>
        public static void ClearTransactionLog()
        {
            _transactionLog.Clear();
        }

        /// <summary>
        /// For tests only: true makes the purchases that follow go through as paid, each with a
        /// new transaction id and a receipt that says it came from this stand-in (Receipt).
        /// </summary>
        public static void SetPaidForTest(bool paid)
        {
            _paidForTest = paid;
        }

        /// <summary>
        /// A receipt in the Google Play form (the purchase and its signature in the payload),
        /// signed "stand-in-billing", the mark the server stand-in accepts.
        /// </summary>
        private static string Receipt(Product product)
        {
            var purchase = "{\"orderId\":\"" + product.transactionID + "\",\"productId\":\"" + product.definition.storeSpecificId + "\"}";
            var payload = "{\"json\":" + Quote(purchase) + ",\"signature\":\"stand-in-billing\"}";
            return "{\"Store\":\"GooglePlay\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":" + Quote(payload) + "}";
        }

        private static string Quote(string text)
        {
            return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        private class ExtensionProvider : IExtensionProvider
        {
            public T GetExtension<T>() where T : IStoreExtension
            {
                return default(T);
            }
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener _listener;

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                if (product == null || products.WithID(product.definition.id) == null)
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }

                if (!_paidForTest)
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }

                product.transactionID = Guid.NewGuid().ToString("N");
                product.receipt = Receipt(product);
                _transactionLog.Add(product);
                // A purchase left Pending stays in the log until ConfirmPendingPurchase.
                if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                {
                    _transactionLog.Remove(product);
                }
            }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                if (product == null)
                {
                    _listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                InitiatePurchase(product);
            }

            public void ConfirmPendingPurchase(Product product)
            {
                _transactionLog.Remove(product);
            }

            /// <summary>
            /// The products asked for later are listed too, with empty store data.
            /// </summary>
            public void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback)
            {
                foreach (var definition in additionalProducts)
                {
                    if (products.WithID(definition.id) == null)
                    {
                        products.Add(new Product(definition, new ProductMetadata(string.Empty, string.Empty, string.Empty, string.Empty, 0m)));
                    }
                }
                successCallback();
            }
        }
    }
}
