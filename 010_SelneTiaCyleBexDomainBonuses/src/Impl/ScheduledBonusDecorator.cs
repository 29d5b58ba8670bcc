/*
 * Adds scheduling to the bonus wrapper. TimeLeft, ExpirationDate and ReceivedAt are copied once at
 * construction, while HasExpired and TimeRemaining are recomputed against the current UTC time on
 * every read.
 */
using System;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Bonuses.Impl
{
    internal abstract class ScheduledBonusDecorator : BonusDecorator, IScheduledBonus, IBaseScheduledBonus
    {
        protected ScheduledBonusDecorator(IScheduledBonus bonus) : base(bonus)
        {
            TimeLeft = bonus.TimeLeft;
            ExpirationDate = bonus.ExpirationDate;
            ReceivedAt = bonus.ReceivedAt;
        }

        public DateTime ExpirationDate { get; private set; }

        public TimeSpan TimeRemaining
        {
            get
            {
                // Clamped after expiry: 90 seconds before ExpirationDate this yields 90 seconds,
                // and afterwards zero rather than a negative span.
                return HasExpired ? TimeSpan.Zero : ExpirationDate - DateTime.UtcNow;
            }
        }

        public bool HasExpired
        {
            get
            {
                return ExpirationDate <= DateTime.UtcNow;
            }
        }

        public int? TimeLeft { get; private set; }

        public DateTime ReceivedAt { get; private set; }
    }
}
