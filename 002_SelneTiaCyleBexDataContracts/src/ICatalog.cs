/*
 * Read-only view of a catalog: identifiers, catalog type, skin and description text, one base
 * product, and separate product and advertisement product lists.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ICatalog
    {
        string Id { get; }

        string CatalogId { get; }

        string Name { get; }
        
        CatalogType Type { get; }

        string SkinType { get; }

        string Description { get; }

        IProduct BaseProduct { get; }

        IEnumerable<IProduct> Products { get; }

        IEnumerable<IProduct> AdvertisementProducts { get; }

        /// <summary>
        /// This has the same interface type, so an upsale catalog can carry its own upsale catalog
        /// in turn.
        /// </summary>
        ICatalog UpsaleCatalog { get; }
    }
}
