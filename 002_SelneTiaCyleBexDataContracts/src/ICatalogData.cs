/*
 * Catalog response with an error slot, one catalog, one upsale catalog and a list of catalogs.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ICatalogData : IErrorableData
    {
        ICatalog Catalog { get; }

        ICatalog UpsaleCatalog { get; }

        IEnumerable<ICatalog> Catalogs { get; }
    }
}
