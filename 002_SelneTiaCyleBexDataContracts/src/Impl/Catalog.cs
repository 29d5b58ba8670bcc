/*
 * Builds a catalog from a JSON object by copying each field whose key is present and leaving
 * absent ones at their defaults. Nested products become Product objects, each filled from its own
 * sub-object. An upsale catalog is read by recursively creating another Catalog. The type string
 * is mapped to a CatalogType by a private switch that falls back to Unknown. Setters are private,
 * so Read is the only way values are assigned. Calling Read again overwrites present keys and
 * keeps earlier values for absent ones.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class Catalog : ICatalog, IJSonReadable
    {
        private const string IdKey = "id";
        private const string CatalogIdKey = "catalog_id";
        private const string NameKey = "name";
        private const string TypeKey = "type";
        private const string SkinTypeKey = "skin_type";
        private const string DescriptionKey = "description";
        private const string ProductsKey = "products";
        private const string BaseProductKey = "base_product";
        private const string AdProductsKey = "ad_products";
        private const string UpsaleKey = "upsale";
        /// <summary>
        /// "upsale" and "upsale_catalog" are alternative keys for the same nested catalog, and Read
        /// prefers "upsale" when both appear.
        /// </summary>
        private const string UpsaleCatalogKey = "upsale_catalog";

        public string Id { get; private set; }
        public string CatalogId { get; private set; }
        public string Name { get; private set; }
        /// <summary>
        /// If "type" is absent, this keeps the enum's default value; only a present but unmatched
        /// string yields Unknown.
        /// </summary>
        public CatalogType Type { get; private set; }
        public string SkinType { get; private set; }
        public string Description { get; private set; }
        public IEnumerable<IProduct> Products { get; private set; }
        public IProduct BaseProduct { get; private set; }
        public IEnumerable<IProduct> AdvertisementProducts { get; private set; }
        public ICatalog UpsaleCatalog { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(IdKey))
            {
                Id = input[IdKey].StringValue;
            }

            if (input.Contains(CatalogIdKey))
            {
                CatalogId = input[CatalogIdKey].StringValue;
            }

            if (input.Contains(NameKey))
            {
                Name = input[NameKey].StringValue;
            }

            if (input.Contains(TypeKey))
            {
                Type = ToCatalogType(input[TypeKey].StringValue);
            }

            if (input.Contains(SkinTypeKey))
            {
                SkinType = input[SkinTypeKey].StringValue;
            }

            if (input.Contains(DescriptionKey))
            {
                Description = input[DescriptionKey].StringValue;
            }

            if (input.Contains(BaseProductKey))
            {
                var product = new Product();
                product.Read(input[BaseProductKey]);
                BaseProduct = product;
            }

            if (input.Contains(ProductsKey))
            {
                var productList = new List<IProduct>();

                foreach (var item in input[ProductsKey].ArrayItems)
                {
                    // Null array entries are kept as null placeholders so positions match the JSON
                    // array. For example, [p1, null, p2] gives three items with the middle one
                    // null, so code iterating Products must expect nulls.
                    if (item.IsNull)
                    {
                        productList.Add(null);
                    }
                    else
                    {
                        var jProduct = new Product();
                        jProduct.Read(item);
                        productList.Add(jProduct);
                    }
                }

                Products = productList;
            }

            if (input.Contains(AdProductsKey))
            {
                var adProductList = new List<IProduct>();

                // Unlike "products", every entry here goes straight to Product.Read without an
                // IsNull check.
                foreach (var item in input[AdProductsKey].ArrayItems)
                {
                    var adProduct = new Product();
                    adProduct.Read(item);
                    adProductList.Add(adProduct);
                }

                AdvertisementProducts = adProductList;
            }

            // The nested catalog can carry its own upsale key, so the recursion builds a chain as
            // deep as the JSON nests.
            if (input.Contains(UpsaleKey) || input.Contains(UpsaleCatalogKey))
            {
                var upsaleCatalog = new Catalog();
                upsaleCatalog.Read(input.Contains(UpsaleKey) ? input[UpsaleKey] : input[UpsaleCatalogKey]);
                UpsaleCatalog = upsaleCatalog;
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "CRM" and a null string both reach the default
        /// branch. The warning is raised only when a Warn handler is assigned, and Unknown is
        /// returned either way.
        /// </summary>
        private static CatalogType ToCatalogType(string type)
        {
            switch (type)
            {
                case "crm":
                    return CatalogType.Crm;
                case "displayad":
                    return CatalogType.Displayad;
                case "external":
                    return CatalogType.External;
                case "general":
                    return CatalogType.General;
                case "piggy_bank":
                    return CatalogType.PiggyBank;
                case "promo":
                    return CatalogType.Promo;
                case "test":
                    return CatalogType.Test;
                case "upsale":
                    return CatalogType.Upsale;
                case "vip":
                    return CatalogType.Vip;
                case "subscription":
                    return CatalogType.Subscription;
                case "drip_package":
                    return CatalogType.DripPackage;
                case "product":
                    return CatalogType.PRODUCT;
                case "cashman":
                    return CatalogType.Cashman;
                default:
                    Logger.Warn?.Invoke(typeof(CatalogType).Name, string.Format("Unsupported catalog type {0}", type));
                    return CatalogType.Unknown;
            }
        }

    }
}
