/*
 * A bonus made of a sequence of bonus tiers.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ITieredBonus : IBonus
    {
        IEnumerable<IBonusTier> Tiers { get; }
    }
}
