/*
 * Computes collection timing and coin values for reward bonuses, as extension methods over the
 * bonus data contracts. Readiness depends only on how many whole seconds remain until the bonus's
 * expiration date, measured against the current UTC time. Vault prizes grow linearly with the
 * minutes since they were received and are capped at their maximum balance. The multiplied
 * variants scale that growth by each prize's multiplied-to-base value ratio, and both maximum
 * helpers pick the largest value among the bonus's vault prizes. The daily wheel helpers flatten
 * prize values into a fixed-length list, and the remaining helpers read the collected prizes.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Cashman.CashmanRewards.Models
{
    public static class BonusExtensions
    {
        public static bool IsReadyToCollect(this IBaseScheduledBonus bonus)
        {
            if (bonus == null)
                return false;

            // Ready once the rounded remaining time reaches zero, so this turns true slightly
            // before expiry: 0.4 s left rounds to 0.
            return bonus.SecondsToCollect() == 0;
        }

        public static int SecondsToCollect(this IBaseScheduledBonus bonus)
        {
            // A null bonus reports the largest possible wait, so it is never treated as ready.
            if (bonus == null)
                return int.MaxValue;

            var now = DateTime.UtcNow;
            // Converting to UTC first keeps local and UTC expiration dates comparable with UtcNow.
            var expiry = bonus.ExpirationDate.ToUniversalTime();

            if (now >= expiry)
                return 0;

            double seconds = Math.Max(0, (expiry - now).TotalSeconds);

            // Convert.ToInt32 rounds to the nearest integer with ties to even (90.5 s gives 90,
            // 91.5 s gives 92) and throws OverflowException if more than int.MaxValue seconds
            // remain.
            return Convert.ToInt32(seconds);
        }

        public static long MaxMultipliedVaultCoinValue(this IRewardBonus bonus)
        {
            if (bonus == null)
                return 0;

            // Starts at 0, so a bonus with no vault prizes returns 0.
            long value = 0;
            foreach (ICoinRewardPrizeValue prize in bonus.Prizes)
            {
                if (prize.Type == RewardPrizeType.Vault)
                {
                    var bcValue = GetCurrentMultipliedPrize(prize as IVaultRewardPrizeValue);

                    if (bcValue > value)
                        value = bcValue;
                }
            }

            return value;
        }

        private static long GetCurrentMultipliedPrize(IVaultRewardPrizeValue vaultPrize)
        {
            var currentPrize = GetCurrentPrize(vaultPrize);
            // Growth is minutes since the prize was received times the minimum per-minute
            // increment times the prize's multiplier ratio, added to MultipliedValue. The cap is not
            // applied here.
            long GetMultipliedPrizeValue = Convert.ToInt64((DateTime.UtcNow - vaultPrize.ReceivedAt).TotalMinutes
                                                           * Convert.ToDouble(vaultPrize.IncrementPerMinuteMin)
                                                           * Convert.ToDouble(vaultPrize.MultipliedValue) / Convert.ToDouble(vaultPrize.Value)) + vaultPrize.MultipliedValue;

            // When the base value has reached its cap, the uncapped growth result is replaced by
            // the capped one, so the multiplied value stops growing too. Example: Value 100,
            // MultipliedValue 200, 10 per minute, 5 minutes gives base 150 and multiplied
            // 5*10*200/100+200 = 300; with MaxBalance 120 the base caps at 120 and the result
            // becomes 240.
            if (currentPrize == vaultPrize.MaxBalance)
            {
                GetMultipliedPrizeValue = GetCappedMultipliedPrizeValue(vaultPrize);
            }

            return GetMultipliedPrizeValue;
        }

        private static long GetCappedMultipliedPrizeValue(IVaultRewardPrizeValue vaultPrize)
        {
            // Scales the cap by the same MultipliedValue/Value ratio, e.g. MaxBalance 120 with
            // ratio 200/100 gives 240.
            return Convert.ToInt64(Convert.ToDouble(vaultPrize.MaxBalance) *
                                   Convert.ToDouble(vaultPrize.MultipliedValue) /
                                   Convert.ToDouble(vaultPrize.Value));
        }

        public static long MaxVaultCoinValue(this IRewardBonus bonus)
        {
            if (bonus == null)
                return 0;

            long value = 0;
            foreach (ICoinRewardPrizeValue prize in bonus.Prizes)
            {
                if (prize.Type == RewardPrizeType.Vault)
                {
                    var bcValue = GetCurrentPrize(prize as IVaultRewardPrizeValue);

                    if (bcValue > value)
                        value = bcValue;
                }
            }

            return value;
        }

        private static long GetCurrentPrize(IVaultRewardPrizeValue prize)
        {
            var vaultPrize = prize;

            // Adds IncrementPerMinuteMin per elapsed minute, fractional minutes included and the
            // product rounded, on top of Value; e.g. Value 100, 10 per minute and 2.5 minutes
            // gives 125.
            long currentPrize =
                Convert.ToInt64((DateTime.UtcNow - prize.ReceivedAt).TotalMinutes*
                                Convert.ToDouble(vaultPrize.IncrementPerMinuteMin)) + vaultPrize.Value;

            // GetCurrentMultipliedPrize relies on this clamp producing exactly MaxBalance to
            // detect the capped state.
            if (currentPrize > vaultPrize.MaxBalance)
            {
                currentPrize = vaultPrize.MaxBalance;
            }
            return currentPrize;
        }

        public static long AccumulatedCoinPrize(this IRewardBonus bonus)
        {
            if (bonus == null)
                return 0;

            long accumulatedValue = 0;
            if (bonus != null
                && bonus.CollectedPrizes != null)
            {
                // Sums the multiplied values of every collected prize regardless of type; an empty
                // or null collection gives 0.
                foreach (ICoinRewardPrizeValue prize in bonus.CollectedPrizes)
                {
                        accumulatedValue += prize.MultipliedValue;
                }
            }

            return accumulatedValue;
        }

        public static bool LastWinWasVault(this IRewardBonus bonus)
        {
            if (bonus != null
                && bonus.CollectedPrizes != null)
            {
                // Returns true for any vault-type collected prize, whatever its position in the
                // collection, and false when there is none or the collection is null.
                foreach (ICoinRewardPrizeValue prize in bonus.CollectedPrizes)
                {
                    if (prize.Type == RewardPrizeType.Vault)
                        return true;
                }
            }

            return false;
        }


        public static List<long> GetAllDailyWheelPrizes(this IRewardBonus bonus)
        {
            // A null bonus yields an empty list rather than 18 zeros.
            List<long> prizes = new List<long>();

            if (bonus != null)
            {
                var count = 0;

                // Keeps the base values of the first 18 prizes in enumeration order and ignores
                // the rest.
                foreach (ICoinRewardPrizeValue prize in bonus.Prizes)
                {
                    prizes.Add(prize.Value);
                    count++;
                    if (count == 18)
                    {
                        break;
                    }
                }

                // Pads with zeros to exactly 18 entries; e.g. 5 prizes give their 5 values
                // followed by 13 zeros.
                for (; count < 18; count++)
                {
                    prizes.Add(0);
                }
            }

            return prizes;
        }

        public static List<long> GetAllDailyWheelPrizesMultiplied(this IRewardBonus bonus)
        {
            List<long> prizes = new List<long>();

            if (bonus != null)
            {
                var count = 0;

                foreach (ICoinRewardPrizeValue prize in bonus.Prizes)
                {
                    // Same 18-slot layout and truncation as GetAllDailyWheelPrizes, but with
                    // multiplied values.
                    prizes.Add(prize.MultipliedValue);
                    count++;
                    if (count == 18)
                    {
                        break;
                    }
                }

                for (; count < 18; count++)
                {
                    prizes.Add(0);
                }
            }

            return prizes;
        }

    }
}
