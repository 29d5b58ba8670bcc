// Stands in for Unity IAP (UnityEngine.Purchasing): a store product, its definition and its store data.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    /// <summary>
    /// The store has no price list of its own, so a product's store data is empty.
    /// </summary>
    public class ProductMetadata
    {
        public ProductMetadata(string localizedPriceString, string localizedTitle, string localizedDescription, string isoCurrencyCode, decimal localizedPrice)
        {
            this.localizedPriceString = localizedPriceString;
            this.localizedTitle = localizedTitle;
            this.localizedDescription = localizedDescription;
            this.isoCurrencyCode = isoCurrencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }

        /// <summary>
        /// Set only for a purchase that was paid; null otherwise.
        /// </summary>
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> _products;

        internal ProductCollection(List<Product> products)
        {
            _products = products;
        }

        public Product[] all
        {
            get { return _products.ToArray(); }
        }

        internal void Add(Product product)
        {
            _products.Add(product);
        }

        /// <summary>
        /// Null when no product has that id.
        /// </summary>
        public Product WithID(string id)
        {
            return _products.Find(product => product.definition.id == id);
        }
    }
}
