using CodeTitans.JSon;
using UnityEngine.Purchasing;

namespace SelneTia.CyleBex.Infrastructure.Payments.Impl
{
    /// <summary>
    /// A store purchase as the server verifies it. Unity's receipt is a JSON object naming its
    /// store ("Store") and carrying the store's own receipt ("Payload"); a Google Play payload
    /// holds the purchase ("json") and its "signature".
    /// </summary>
    internal class AppStoreTransaction : IAppStoreTransaction
    {
        private const string StoreKey = "Store";
        private const string PayloadKey = "Payload";
        private const string GooglePlayJsonKey = "json";
        private const string GooglePlaySignatureKey = "signature";

        public AppStoreTransaction(Product product, string userId)
        {
            Product = new AppStoreProduct(product);
            TransactionId = product.transactionID;
            UserId = userId;
            Receipt = product.receipt;
            ReadReceipt(product.receipt);
        }

        public IAppStoreProduct Product { get; private set; }
        public string TransactionId { get; private set; }
        public string Receipt { get; private set; }
        public string ReceiptSignature { get; private set; }
        public ReceiptProvider ReceiptProvider { get; private set; }

        /// <summary>
        /// The store account of the player, for stores whose receipts need it.
        /// </summary>
        public string UserId { get; private set; }

        /// <summary>
        /// A receipt that is no JSON object is sent as it is, from an unknown store.
        /// </summary>
        private void ReadReceipt(string receipt)
        {
            if (string.IsNullOrEmpty(receipt))
            {
                return;
            }
            IJSonObject json;
            try
            {
                json = new JSonReader(receipt).ReadAsJSonObject();
            }
            catch (JSonException)
            {
                return;
            }
            if (!json.Contains(StoreKey) || !json.Contains(PayloadKey))
            {
                return;
            }

            switch (json[StoreKey].StringValue)
            {
                case "AppleAppStore":
                    ReceiptProvider = ReceiptProvider.AppStore;
                    Receipt = json[PayloadKey].StringValue;
                    break;
                case "GooglePlay":
                    ReceiptProvider = ReceiptProvider.GooglePlay;
                    var payload = new JSonReader(json[PayloadKey].StringValue).ReadAsJSonObject();
                    Receipt = payload.Contains(GooglePlayJsonKey) ? payload[GooglePlayJsonKey].StringValue : json[PayloadKey].StringValue;
                    ReceiptSignature = payload.Contains(GooglePlaySignatureKey) ? payload[GooglePlaySignatureKey].StringValue : null;
                    break;
                case "AmazonApps":
                    ReceiptProvider = ReceiptProvider.Amazon;
                    Receipt = json[PayloadKey].StringValue;
                    break;
                default:
                    ReceiptProvider = ReceiptProvider.Unknown;
                    break;
            }
        }
    }

    /// <summary>
    /// A product as the store lists it.
    /// </summary>
    internal class AppStoreProduct : IAppStoreProduct
    {
        public AppStoreProduct(Product product)
        {
            ProductId = product.definition.id;
            LocalizedDescription = product.metadata == null ? null : product.metadata.localizedDescription;
            LocalizedPriceString = product.metadata == null ? null : product.metadata.localizedPriceString;
            LocalizedCurrencyCode = product.metadata == null ? null : product.metadata.isoCurrencyCode;
            LocalizedPrice = product.metadata == null ? 0m : product.metadata.localizedPrice;
        }

        public string ProductId { get; private set; }
        public string LocalizedDescription { get; private set; }
        public string LocalizedPriceString { get; private set; }
        public string LocalizedCurrencyCode { get; private set; }
        public decimal LocalizedPrice { get; private set; }
    }
}
