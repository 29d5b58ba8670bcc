/*
 * Wraps a catalog product and adds store-side state to it. Each IProduct member passes straight
 * through to the wrapped product, while availability, the localized price and its display string,
 * the upsale link and the offer id live on the wrapper. StoreCatalog creates these objects and
 * sets UpsaleProduct after construction; Update later marks a product available and records its
 * localized price.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.ProductStore.Impl
{
    internal class StoreProduct : IStoreProduct
    {
        #region private fields

        /// <summary>
        /// Source of every IProduct value; each getter reads it at call time, so nothing is copied
        /// into the wrapper.
        /// </summary>
        private readonly IProduct _product;

        #endregion

        #region constructor

        /// <summary>
        /// catalogId is stored as given; StoreCatalog passes either the shop or the upsale
        /// catalog's id, depending on which list the product came from.
        /// </summary>
        public StoreProduct(string catalogId, IProduct product)
        {
            _product = product;
            CatalogId = catalogId;

            // Starts unpaired; only a shop product matched by position with an upsale product gets
            // a link.
            UpsaleProduct = null;
        }

        #endregion constructor

        #region IProduct

        public string Id
        {
            get
            {
                return _product.Id;
            }
        }

        /// <summary>
        /// ProductId is the key under which StoreCatalog files this product and under which Store
        /// looks it up.
        /// </summary>
        public string ProductId
        {
            get
            {
                return _product.ProductId;
            }
        }

        public string Name
        {
            get
            {
                return _product.Name;
            }
        }

        public string Description
        {
            get
            {
                return _product.Description;
            }
        }

        public string MetaUrl
        {
            get
            {
                return _product.MetaUrl;
            }
        }

        public long GameAmount
        {
            get
            {
                return _product.GameAmount;
            }
        }
        
        public long OldGameAmount
        {
            get
            {
                return _product.OldGameAmount;
            }
        }

        public long CoinBonusAmountPercent
        {
            get
            {
                return _product.CoinBonusAmountPercent;
            }
        }
        
        public string GameCurrency
        {
            get
            {
                return _product.GameCurrency;
            }
        }
        
        public long LoyaltyPoints
        {
            get
            {
                return _product.LoyaltyPoints;
            }
        }

        public bool IsBestValue
        {
            get
            {
                return _product.IsBestValue;
            }
        }

        public bool IsMostPopular
        {
            get
            {
                return _product.IsMostPopular;
            }
        }

        /// <summary>
        /// Catalog price from the wrapped product, which Update does not touch; the localized price
        /// is kept separately in PriceLocalized.
        /// </summary>
        public IPrice Price
        {
            get
            {
                return _product.Price;
            }
        }

        public IEnumerable<IPrice> AdditionalPrices
        {
            get
            {
                return _product.AdditionalPrices;
            }
        }

        public bool IsFirstTimeDeposit
        {
            get
            {
                return _product.IsFirstTimeDeposit;
            }
        }

        public float BonusPercent
        {
            get
            {
                return _product.BonusPercent;
            }
        }

        public ProductType Type
        {
            get
            {
                return _product.Type;
            }
        }

        public string StoreProductId
        {
            get
            {
                return _product.StoreProductId;
            }
        }

        public bool IsFreeTrial
        {
            get
            {
                return _product.IsFreeTrial;
            }
        }

        public System.TimeSpan FreeTrialLength
        {
            get
            {
                return _product.FreeTrialLength;
            }
        }

        public IEnumerable<IAward> Awards
        {
            get
            {
                return _product.Awards;
            }
        }

        #endregion IProduct

        /// <summary>
        /// False from construction until the first Update call, after which it stays true.
        /// </summary>
        public bool IsProductAvailable { get; private set; }

        public string CatalogId { get; private set; }

        public IStoreProduct UpsaleProduct { get; set; }

        public string LocalizedPriceString { get; private set; }

        /// <summary>
        /// Null until Update runs; each Update replaces it with a new Price built from the given
        /// currency and amount.
        /// </summary>
        public IPrice PriceLocalized { get; private set; }

        /// <summary>
        /// Settable from outside and not assigned anywhere in this class.
        /// </summary>
        public string OfferId { get; set; }

        /// <summary>
        /// Called with the store's localized values for this product; for example Update("$4.99",
        /// "USD", 4.99m) sets LocalizedPriceString to "$4.99" and PriceLocalized to currency USD
        /// with amount 4.99f.
        /// </summary>
        public void Update(string localizedPriceString, string localizedCurrencyCode, decimal localizedPrice)
        {
            IsProductAvailable = true;
            LocalizedPriceString = localizedPriceString;
            PriceLocalized = new Price(localizedCurrencyCode, localizedPrice);
        }
    }
}
