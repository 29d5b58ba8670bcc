/*
 * Helpers over a tiered bonus. They find the first tier flagged Current, which is null when none
 * is, and report whether such a tier exists. They also list tier totals ordered by tier number.
 */
using System.Linq;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Assertions;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Bonuses.v2
{
    public static class TieredBonusExtensions
    {
        public static IBonusTier GetCurrentTier<TBonus>(this TBonus bonus) where TBonus : ITieredBonus
        {
            return (from tier in bonus.Tiers where tier.Current select tier).FirstOrDefault();
        }

        public static bool GetHasCurrentTier<TBonus>(this TBonus bonus) where TBonus: ITieredBonus
        {
            return (from tier in bonus.Tiers where tier.Current select tier).Any();
        }

        public static IList<long> GetRewards<TBonus>(this TBonus bonus) where TBonus: ITieredBonus
        {
            var result = new SortedList<int, long>();
            foreach (var tier in bonus.Tiers)
            {
                // SortedList orders by Number, so tiers numbered 3, 1, 2 yield totals for 1, 2, 3.
                // A repeated Number makes Add throw ArgumentException.
                result.Add(tier.Number, tier.Total.Value);
            }

            return result.Values;
        }
    }
}
