/*
 * Turns raw catalog data into dictionaries of store products keyed by ProductId, wrapping each
 * product in a StoreProduct tagged with the id of the catalog it came from. When upsale data is
 * present, shop and upsale products are paired by position, and each paired shop product points at
 * its upsale counterpart; otherwise shop products are copied without pairing. Advertisement
 * products are wrapped the same way when supplied.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Assertions;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.ProductStore.Impl
{
    internal class StoreCatalog : IStoreCatalog
    {
        public StoreCatalog(ICatalogData catalogData)
        {
            // The shop product list is required; the upsale and advertisement lists are optional
            // and are handled by the null checks below.
            Assert.IsNotNull(catalogData.Catalog.Products);

            CatalogId = catalogData.Catalog.CatalogId;
            BaseProduct = new StoreProduct(CatalogId, catalogData.Catalog.BaseProduct);

            Products = new Dictionary<string, IStoreProduct>();
            
            UpsaleProducts = new Dictionary<string, IStoreProduct>();
            
            if(catalogData.UpsaleCatalog != null && catalogData.UpsaleCatalog.Products != null)
            {
                // Both lists are walked in step: upsale item 0 pairs with shop item 0, item 1 with
                // item 1, and so on.
                IEnumerator<IProduct> upsaleEnumerator = catalogData.UpsaleCatalog.Products.GetEnumerator();
                IEnumerator<IProduct> shopEnumerator = catalogData.Catalog.Products.GetEnumerator();

                while(upsaleEnumerator.MoveNext())
                {
                    // Upsale products carry the upsale catalog's id, not the shop catalog's.
                    var upsaleProduct = new StoreProduct(catalogData.UpsaleCatalog.CatalogId, upsaleEnumerator.Current);

                    // Dictionary.Add throws on a duplicate key, so ProductId values within each
                    // list must be unique.
                    UpsaleProducts.Add(upsaleProduct.ProductId, upsaleProduct);

                    // A shop list shorter than the upsale list leaves the extra upsale entries
                    // without a paired shop product.
                    if(!shopEnumerator.MoveNext())
                    {
                        continue;
                    }

                    var shopProduct = new StoreProduct(CatalogId, shopEnumerator.Current);
                    shopProduct.UpsaleProduct = upsaleProduct;

                    Products.Add(shopProduct.ProductId, shopProduct);
                }
            }
            else
            {
                foreach(IProduct product in catalogData.Catalog.Products)
                {
                    Products.Add(product.ProductId, new StoreProduct(CatalogId, product));
                }
            }

            if(catalogData.Catalog.AdvertisementProducts != null)
            {
                // Stays null when the data has no advertisement list, so readers must check it for
                // null.
                AdvertisementProducts = new Dictionary<string, IStoreProduct>();

                foreach(IProduct product in catalogData.Catalog.AdvertisementProducts)
                {
                    AdvertisementProducts.Add(product.ProductId, new StoreProduct(CatalogId, product));
                }
            }
        }
        
        public string CatalogId { get; private set; }

        public IStoreProduct BaseProduct { get; private set; }

        public IDictionary<string, IStoreProduct> Products { get; private set; }

        public IDictionary<string, IStoreProduct> UpsaleProducts { get; private set; }

        public IDictionary<string, IStoreProduct> AdvertisementProducts { get; private set; }
    }
}
