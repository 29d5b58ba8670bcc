/*
 * Derives the progress of a recurring time bonus whose RecurrenceInterval, in seconds, is split
 * into BarsCount claim levels. Elapsed time, percent complete, claim level and claimability all
 * build on the remaining time from the scheduled-bonus helpers.
 */
using System;
using SelneTia.CyleBex.Core.Assertions;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Bonuses.v2
{
    public static class TimeBonusExtensions
    {
        /// <summary>
        /// Interval of time since the current recurrence interval was started.
        /// </summary>
        public static TimeSpan GetElapsedTime(this ITimeBonus bonus)
        {
            // With an interval of 3600 and 900 seconds remaining, elapsed is 2700 seconds.
            return TimeSpan.FromSeconds(bonus.RecurrenceInterval - bonus.GetTimeRemaining().TotalSeconds);
        }

        public static TimeSpan GetTimePerClaimLevel(this ITimeBonus bonus)
        {
            return TimeSpan.FromSeconds(Convert.ToDouble(bonus.RecurrenceInterval)/Convert.ToDouble(bonus.BarsCount));
        }

        public static bool GetHasReward(this ITimeBonus bonus)
        {
            return bonus.CollectedAmount > 0;
        }

        public static double GetPercentComplete(this ITimeBonus bonus)
        {
            // Capped at 1, so an overdue bonus reports exactly 100 percent.
            return Math.Min(bonus.GetElapsedTime().TotalSeconds / Convert.ToDouble(bonus.RecurrenceInterval), 1);
        }

        public static bool GetCanClaim(this ITimeBonus bonus, int minClaimLevel = 1)
        {
            // With BarsCount 4 and the default minClaimLevel 1, claiming needs at least 0.25
            // complete.
            return bonus.GetPercentComplete() >= Convert.ToDouble(minClaimLevel) / Convert.ToDouble(bonus.BarsCount);
        }

        /// <summary>
        /// Current level for which the user may claim rewards for.
        /// </summary>
        public static int GetCurrentClaimLevel(this ITimeBonus bonus)
        {
            // A percentage of 0.75 with BarsCount 4 gives 0.75 / 0.25 = level 3.
            return (int) Math.Floor(bonus.GetPercentComplete()/(1.0/bonus.BarsCount));
        }

        public static TimeSpan GetCurrentClaimLevelRemainingTime(this ITimeBonus bonus)
        {
            // This holds whole seconds, truncated from the remaining time.
            var remainingMilliseconds = (int) bonus.GetTimeRemaining().TotalSeconds;

            var timePerClaimLevel = (int) bonus.GetTimePerClaimLevel().TotalSeconds;

            // Reduces the remaining time to its position within one level. For example, 2000
            // seconds at 900 per level gives 200. An exact multiple such as 1800 yields a full
            // 900, not zero.
            while (remainingMilliseconds > timePerClaimLevel)
            {
                remainingMilliseconds -= timePerClaimLevel;
            }

            return TimeSpan.FromSeconds(remainingMilliseconds);
        }
    }
}
