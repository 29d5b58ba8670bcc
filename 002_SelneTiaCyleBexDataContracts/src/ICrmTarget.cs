/*
 * Base CRM target: the parsed and raw type, a token, an end location and an optional target id.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmTarget
    {
        CrmTargetType Type { get; }
        string RawType { get; }
        string Token { get; }
        ICrmEndLocation EndLocation { get; }
        Nullable<int> TargetId { get; }
    }
}
