/*
 * Holds the catalogs it is given, exposing the first as Catalog and the whole sequence as
 * Catalogs, and can log a catalog's id, name, product count and each product.
 */
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Core.DataStructures.Objects
{
    public class CashmanCatalogData : ICatalogData
    {
        #region IProducts Members

        public ICatalog Catalog { get; private set; }
        public ICatalog UpsaleCatalog { get; private set; }
        public IEnumerable<ICatalog> Catalogs { get; private set; }

        public IError Error { get; private set; }
        #endregion

        public CashmanCatalogData(IEnumerable<ICatalog> catalogs)
        {
            // First() throws InvalidOperationException on an empty sequence. Catalogs keeps the
            // sequence as passed, so a lazy sequence is re-evaluated on each enumeration.
            Catalog = catalogs.First();
            Catalogs = catalogs;
        }

        private void DebugCatalog(ICatalog catalog)
        {
            Log.Debug(this, "CashmanCatalogData id:{0} Name:{1} products:{2}", catalog.Id, catalog.Name, catalog.Products.Count());
            foreach (IProduct product in catalog.Products)
            {
                Log.Debug(this, "product id:{0} productId:{1} name:{2}", product.Id, product.ProductId, product.Name);
            }
        }
    }
}
