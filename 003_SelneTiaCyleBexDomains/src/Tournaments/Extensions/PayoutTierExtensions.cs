/*
 * Returns a payout tier's total prize as the sum of its fixed and variable prize parts.
 */
using SelneTia.CyleBex.DataContracts.Tournaments;

namespace SelneTia.CyleBex.Domains.Tournaments.Extensions
{
    public static class PayoutTierExtensions
    {
        public static long GetTotalPrize(this IPayoutTier payout)
        {
            return payout.FixedPrize + payout.VariablePrize;
        }
    }
}
