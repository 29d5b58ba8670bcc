/*
 * Multiplier tables: loyalty multipliers by level, and XP multipliers by XP required.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IRewardMultiplierSettings
    {
        IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers { get; }

        IEnumerable<IXpMultiplier> XpMultipliers { get; }
    }
}
