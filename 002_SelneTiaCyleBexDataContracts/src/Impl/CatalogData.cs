/*
 * Reads a response that may hold a single catalog, an upsale catalog and a list of catalogs, after
 * the base class has read its own part of the same object. Each nested catalog is filled by
 * Catalog.Read. Absent keys leave the matching property null.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class CatalogData : ErrorableData, ICatalogData
    {
        private const string CatalogKey = "catalog";
        private const string UpsaleCatalogKey = "upsale_catalog";
        private const string CatalogsKey = "catalogs";

        public ICatalog Catalog { get; private set; }
        public ICatalog UpsaleCatalog { get; private set; }
        public IEnumerable<ICatalog> Catalogs { get; private set; }

        public override void Read(IJSonObject input)
        {
            // base.Read is called before the null check and receives the same input.
            base.Read(input);

            if (input != null)
            {
                if (input.Contains(CatalogKey))
                {
                    var catalog = new Catalog();
                    catalog.Read(input[CatalogKey]);
                    Catalog = catalog;
                }

                if (input.Contains(UpsaleCatalogKey))
                {
                    var upsaleCatalog = new Catalog();
                    upsaleCatalog.Read(input[UpsaleCatalogKey]);
                    UpsaleCatalog = upsaleCatalog;
                }

                if (input.Contains(CatalogsKey))
                {
                    // If "catalogs" holds something other than an array, Catalogs stays null
                    // rather than becoming an empty list.
                    if (input[CatalogsKey].IsArray)
                    {
                        var list = new List<ICatalog>();

                        foreach (var item in input[CatalogsKey].ArrayItems)
                        {
                            // List entries are built through Json.ToObject, while the two single
                            // catalogs are constructed and read directly.
                            list.Add(Json.ToObject<Catalog>(item));
                        }

                        Catalogs = list;
                    }
                }
            }
        }
    }
}
