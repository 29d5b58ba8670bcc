/*
 * A CRM target pointing at catalogs; it has the same shape as the catalog target.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmProductTarget : ICrmTarget
    {
        ICollection<ICatalog> Catalogs { get; }
    }
}
