/*
 * Works out time bonus progress from the scheduled wrapper's remaining time, one full
 * RecurrenceInterval, and a bar count that splits the interval into equal claim levels.
 */
using System;
using SelneTia.CyleBex.Core.Assertions;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Bonuses.Impl
{
    internal sealed class TimeBonus : ScheduledBonusDecorator, ITimeBonusExtension
    {
        private TimeSpan MaxClaimTimeInterval;

        public TimeBonus(ITimeBonus bonus)
            : base(bonus)
        {
            /*
            Note: The Bars count may be 0 return a default value of 1 (for bug spot PM-1157)
            */
            Assert.IsNotEqual(0, bonus.BarsCount);

            // A count of zero trips the assertion, and any non-positive count falls back to one
            // bar, which keeps the division below nonzero.
            BarsCount = bonus.BarsCount > 0
                            ? bonus.BarsCount
                            : 1;
            RecurrenceInterval = bonus.RecurrenceInterval;
            CollectedAmount = bonus.CollectedAmount;
            // Integer division in seconds: 3600 seconds over 7 bars gives 514 seconds per level,
            // dropping the remainder.
            TimePerClaimLevel = TimeSpan.FromSeconds(RecurrenceInterval/BarsCount);
            MaxClaimTimeInterval = TimeSpan.FromSeconds(RecurrenceInterval);
        }

        public int BarsCount { get; private set; }

        public int RecurrenceInterval { get; private set; }

        public long CollectedAmount { get; private set; }

        public bool HasReward
        {
            get { return CollectedAmount > 0; }
        }

        public TimeSpan TimePerClaimLevel { get; private set; }

        public float PercentComplete
        {
            get
            {
                var totalRemaining = TimeRemaining.TotalSeconds;
                var totalInterval = MaxClaimTimeInterval.TotalSeconds;

                // With a 3600-second interval and 900 seconds remaining this gives 0.75; a zero
                // interval, or remaining time not below the interval, gives 1.
                return totalInterval > 0 && totalRemaining < totalInterval ? (float) (1 - totalRemaining/totalInterval) : 1;
            }
        }

        public bool CanClaim
        {
            get { return PercentComplete >= (float) 1/BarsCount; }
        }

        public TimeSpan ElapsedTime
        {
            get { return MaxClaimTimeInterval - TimeRemaining; }
        }

        public int CurrentClaimLevel
        {
            get
            {
                // 3600 seconds with 4 bars makes 900-second levels; 1000 seconds remaining means
                // 2600 elapsed, which is level 2.
                return TimePerClaimLevel.TotalSeconds > 0 ? (int) Math.Floor(ElapsedTime.TotalSeconds/TimePerClaimLevel.TotalSeconds) : 0;
            }
        }

        public TimeSpan CurrentLevelRemainingTime
        {
            get
            {
                // Both spans are cut to whole seconds first: 1000 seconds remaining with
                // 900-second levels leaves 100 seconds.
                return TimeSpan.FromSeconds((int) TimeRemaining.TotalSeconds%(int) TimePerClaimLevel.TotalSeconds);
            }
        }
    }
}
