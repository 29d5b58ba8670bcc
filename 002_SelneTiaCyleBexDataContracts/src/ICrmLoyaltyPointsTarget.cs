/*
 * A CRM target whose loyalty points are nullable, so no value differs from zero.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmLoyaltyPointsTarget : ICrmTarget
    {
        Nullable<int> Points { get; }
    }
}
