/*
 * Where a CRM target leads, given as a parsed type plus the raw type string.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmEndLocation
    {
        CrmEndLocationType Type { get; }
        string RawType { get; }
    }
}
