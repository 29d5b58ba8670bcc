/*
 * A CRM target pointing at a mutable collection of catalogs.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmCatalogTarget : ICrmTarget
    {
        ICollection<ICatalog> Catalogs { get; }
    }
}
