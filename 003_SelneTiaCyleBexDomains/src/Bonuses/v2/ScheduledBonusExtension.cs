using System;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Bonuses.v2
{
    public static class ScheduledBonusExtension
    {
        /// <summary>
        /// Obtains the interval of time since data for this bonus was last updated.
        /// </summary>
        /// <param name="bonus">An instance of <see cref="IScheduledBonus"/></param>
        public static TimeSpan GetTimeSinceUpdate(this IScheduledBonus bonus)
        {
            // Uses UTC now, so ReceivedAt must be UTC for the result to be right.
            return DateTime.UtcNow.Subtract(bonus.ReceivedAt);
        }

        /// <summary>
        /// Obtains the time remaining until the bonus expiration date.
        /// </summary>
        /// <param name="bonus">An instance of <see cref="IScheduledBonus"/></param>
        public static TimeSpan GetTimeRemaining(this IScheduledBonus bonus)
        {
            var currentTime = DateTime.UtcNow;
            // Clamped at zero so a past expiry never gives a negative span.
            if (currentTime < bonus.ExpirationDate)
            {
                return bonus.ExpirationDate - currentTime;
            }
            return TimeSpan.Zero;
        }

        /// <summary>
        /// Returns whether or not the bonus is ready to be claimed.
        /// </summary>
        /// <param name="bonus">An instance of <see cref="IScheduledBonus"/></param>
        public static bool GetIsReady(this IScheduledBonus bonus)
        {
            // Ready exactly when the expiration date has been reached or passed.
            return bonus.GetTimeRemaining() == TimeSpan.Zero;
        }
    }
}
