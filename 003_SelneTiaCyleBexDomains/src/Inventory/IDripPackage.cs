/*
 * Read-only view of a drip package. It exposes recurring rewards and their ids, time to the next
 * reward, and elapsed, remaining and percentage-remaining time. Events fire on update, on expiry
 * and when the next reward is reached.
 */
namespace SelneTia.CyleBex.Domains.Inventory
{
    using System;
    using System.Collections.Generic;
    using DataContracts;

    public interface IDripPackage
    {
        event Action Updated;

        event Action Expired;

        TimeSpan? TimeToNextReward { get; }

        IEnumerable<IRecurringReward> RecurringRewards { get; }

        int RecurringRewardId { get; }

        int UserRecurringRewardId { get; }

        event Action NextRewardReached;

        TimeSpan ElapsedTime { get; }

        TimeSpan RemainingTime { get; }

        float PercentRemaining { get; }
    }
}
