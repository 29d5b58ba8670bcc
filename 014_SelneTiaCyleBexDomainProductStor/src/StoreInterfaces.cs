/*
 * Declares the read-side contracts of the product store. A store product extends a catalog product
 * with store state. A catalog groups store products into shop, upsale and advertisement
 * dictionaries keyed by product id. The reader exposes the current catalog, lookups, the id list,
 * change events and the currency code.
 */
namespace SelneTia.CyleBex.Domain.ProductStore
{
    using System;
    using System.Collections.Generic;
    using SelneTia.CyleBex.DataContracts;

    public interface IStoreProduct : IProduct
    {
        // unique and store specific
        bool IsProductAvailable { get; }

        // every product belong to from some store catalog
        string CatalogId { get; }

        /// <summary>
        /// Settable, unlike the other store members, so a shop product can be linked to its upsale
        /// product after creation.
        /// </summary>
        IStoreProduct UpsaleProduct { get; set; }

        // localized stuff
        string LocalizedPriceString { get; }

        IPrice PriceLocalized { get; }

        void Update(string localizedPriceString, string localizedCurrencyCode, decimal localizedPrice);

        string OfferId { get; set; }
    }

    public interface IStoreCatalog
    {
        string CatalogId { get; }

        IStoreProduct BaseProduct { get; }

        IDictionary<string, IStoreProduct> Products { get; }

        IDictionary<string, IStoreProduct> UpsaleProducts { get; }

        IDictionary<string, IStoreProduct> AdvertisementProducts { get; }
    }

    public interface IStoreReader
    {
        IStoreCatalog Catalog { get; }

        IStoreProduct GetProductWithStoreId(string productId);

        ICollection<string> ProductsIds { get; }

        event EventHandler ShopUpdated;
        event EventHandler CurrencyCodeUpdated;

        string CurrencyCode { get; }
    }
}
