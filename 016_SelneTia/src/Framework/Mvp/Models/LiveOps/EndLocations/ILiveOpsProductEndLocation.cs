/*
 * End location that leads to a purchase: a settable product, the CRM and upsale catalogs, and an
 * offer id.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations;

namespace SelneTia.Framework.Mvp.Models.LiveOps.EndLocations
{
    public interface ILiveOpsProductEndLocation : ILiveOpsEndLocation
    {
        IProduct Product { get; set; }
        ICatalog CrmCatalog { get; }
        ICatalog UpsaleCatalog { get; }
        string OfferId { get; }
    }
}
