/*
 * Owns one Store instance and feeds it: UpdateStore rebuilds the catalog from raw data, and
 * UpdateLocalizationForProduct applies a localized price to one product; consumers read everything
 * through StoreReader.
 */
namespace SelneTia.CyleBex.Domain.ProductStore
{
    using SelneTia.CyleBex.Core.Assertions;
    using SelneTia.CyleBex.Core.Logging;
    using DataContracts;
    using Impl;

    public class StoreManager
    {
        #region Properties

        private Impl.Store _store;

        public IStoreReader StoreReader
        {
            get
            {
                return _store;
            }
        }

        #endregion

        #region Public API

        public StoreManager()
        {
            _store = new Store();
        }

        public void UpdateStore(ICatalogData catalog)
        {
            _store.Update(new StoreCatalog(catalog));
        }

        public void UpdateLocalizationForProduct(string productId, string priceString, string currency, decimal price)
        {
            IStoreProduct storeProduct = _store.GetProductWithStoreId(productId);
            if (storeProduct != null)
            {
                storeProduct.Update(priceString, currency, price);
            }
            else
            {
                Log.Info(this, "Product not found {0}", productId);
            }

            // Runs whether or not the product was found, so the last call decides the store
            // currency; an unchanged code raises no event.
            _store.CurrencyCode = currency;
        }

        #endregion
    }
}
