/*
 * Holds the current catalog and the store currency code, and looks products up by id across the
 * shop and upsale dictionaries. Update swaps in a new catalog, drops the cached id list and then
 * raises ShopUpdated; Reset clears the catalog and raises the same event. The CurrencyCode setter
 * is internal, so through IStoreReader the currency can only be read, and CurrencyCodeUpdated is
 * raised only when the value actually changes.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Assertions;

namespace SelneTia.CyleBex.Domain.ProductStore.Impl
{
    internal class Store : IStoreReader
    {
        private const string DefaultCurrencyCode = "USD";

        public Store()
        {
        }

        #region IStoreReader

        public IStoreCatalog Catalog { get; private set; }

        /// <summary>
        /// Shop products are checked before upsale products, so an id present in both returns the
        /// shop entry; an unknown id returns null.
        /// </summary>
        public IStoreProduct GetProductWithStoreId(string productId)
        {
            if (Catalog.Products.ContainsKey(productId))
            {
                return Catalog.Products[productId];
            }
            
            if (Catalog.UpsaleProducts.ContainsKey(productId))
            {
                return Catalog.UpsaleProducts[productId];
            }
            
            return null;
        }
        
        public ICollection<string> ProductsIds
        {
            get
            {
                // Built once from the current catalog and reused until Update sets the cache back
                // to null.
                if(_productIds == null)
                {
                    var list = new List<string>(Catalog.Products.Keys);
                    list.AddRange(Catalog.UpsaleProducts.Keys);
                    _productIds = list;
                }
                return _productIds;
            }
        }

        public event EventHandler ShopUpdated;
        public event EventHandler CurrencyCodeUpdated;

        private string _currencyCode = DefaultCurrencyCode;

        public string CurrencyCode 
        {
            get
            {
                return _currencyCode;
            }
            
            internal set
            {
                // Assigning the code already held, such as USD over the default USD, raises no
                // event.
                if(_currencyCode != value)
                {
                    _currencyCode = value;
                    if(CurrencyCodeUpdated != null)
                    {
                        CurrencyCodeUpdated(this, EventArgs.Empty);
                    }
                }
            }
        }

        #endregion IStoreReader

        public void Update(IStoreCatalog catalog)
        {
            Assert.IsNotNull(catalog);
            Catalog = catalog;
            _productIds = null;

            if (ShopUpdated != null)
            {
                ShopUpdated(this, EventArgs.Empty);
            }
        }
        public void Reset()
        {
            Catalog = null;

            if (ShopUpdated != null)
            {
                ShopUpdated(this, EventArgs.Empty);
            }
        }

        private ICollection<string> _productIds;
    }
}
