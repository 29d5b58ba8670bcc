/*
 * Derives reward bonus figures: the prize multiplier, the total of collected prizes, whether any
 * collected prize is a vault, and the largest current vault value. That vault value grows with the
 * time since the bonus was last received. Through GetTimeSinceUpdate it shares the scheduled-bonus
 * clock.
 */
using System;
using System.Linq;
using SelneTia.CyleBex.Core.Assertions;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Bonuses.v2
{
    public static class RewardBonusExtensions
    {
        public static long GetMultiplier<TPrize>(this TPrize prize) where TPrize: ICoinRewardPrizeValue
        {
            // Convert.ToInt64 rounds to the nearest whole number, with halves going to even. So
            // MultipliedValue 250 over Value 100 gives 2.
            return Convert.ToInt64(Convert.ToDouble(prize.MultipliedValue) / Convert.ToDouble(prize.Value));
        }

        public static long GetMaxVaultCoinValue<TBonus>(this TBonus bonus, bool isMultiplied = false) where TBonus : IRewardBonus
        {
            // Max over a sequence with no vault prizes throws, so this needs at least one vault
            // prize.
            return bonus.Prizes.Where(arg => arg.Type == RewardPrizeType.Vault).Max(arg => bonus.GetCurrentVaultValue(arg as IVaultRewardPrizeValue, isMultiplied));
        }

        public static long GetAccumulatePrizes<TBonus>(this TBonus bonus) where TBonus : IRewardBonus
        {
            return bonus.CollectedPrizes.Sum(arg => arg.MultipliedValue);
        }

        public static bool GetWasLastWinVault<TBonus>(this TBonus bonus) where TBonus: IRewardBonus
        {
            return bonus.CollectedPrizes.FirstOrDefault(arg => arg.Type == RewardPrizeType.Vault) != null;
        }

        private static long GetCurrentVaultValue<TBonus>(this TBonus bonus, IVaultRewardPrizeValue prize, bool isMultiplied = false)
            where TBonus : IRewardBonus
        {
            var multiplier = isMultiplied ? GetMultiplier(prize) : 1;
            var startingValue = isMultiplied ? prize.MultipliedValue : prize.Value;
            // Both the growth and the cap are scaled by the multiplier. For example, 10 minutes at
            // IncrementPerMinuteMin 5, multiplier 2, starting at 200 with MaxBalance 500 gives
            // min(100 + 200, 1000) = 300.
            return Math.Min(Convert.ToInt64(bonus.GetTimeSinceUpdate().TotalMinutes * Convert.ToDouble(prize.IncrementPerMinuteMin) * multiplier) + startingValue, prize.MaxBalance * multiplier);
        }
    }
}
