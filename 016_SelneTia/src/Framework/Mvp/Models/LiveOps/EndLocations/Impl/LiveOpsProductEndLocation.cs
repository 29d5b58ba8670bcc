/*
 * End location for a product offer, built from a required catalog plus an optional second catalog
 * and offer id; the product is set later through a public setter.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.LiveOps.EndLocations.Impl
{
    public class LiveOpsProductEndLocation : LiveOpsEndLocation, ILiveOpsProductEndLocation
    {
        public LiveOpsProductEndLocation(ICatalog crmCatalog, ICatalog upsaleCatalog = null, string offerId = null)
        {
            CrmCatalog = crmCatalog;
            UpsaleCatalog = upsaleCatalog;
            OfferId = offerId;
        }

        public IProduct Product { get; set; }

        public ICatalog CrmCatalog { get; private set; }
        public ICatalog UpsaleCatalog { get; private set; }
        public string OfferId { get; private set; }

        public override ILiveOpsEndLocation Clone()
        {
            var clone = new LiveOpsProductEndLocation(CrmCatalog, UpsaleCatalog, OfferId);
            // Product is not a constructor argument, so it must be assigned here or the clone
            // would lose it.
            clone.Product = Product;
            return clone;
        }
    }
}
