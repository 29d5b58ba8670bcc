/*
 * Tiered bonus: its current tier, the rewards of all tiers, and whether any tier is current.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Bonuses
{
    public interface ITieredBonus : IBaseBonus
    {
        IBonusTier CurrentTier { get; }

        IEnumerable<long> BonusRewards { get; }

        bool HasCurrentTier { get; }
    }
}
