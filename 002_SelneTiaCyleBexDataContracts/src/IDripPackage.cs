using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Recurring reward package paying out rewards until its expiry date.
    /// </summary>
    public interface IDripPackage
    {
        /// <summary>
        /// ID of UserRecurringRewardId that links to a recurring reward.
        /// </summary>
        int UserRecurringRewardId { get; }

        /// <summary>
        /// ID of recurring reward the Users gets.
        /// </summary>
        int RecurringRewardId { get; }

        /// <summary>
        /// When was the reward created.
        /// </summary>
        DateTime CreatedAt { get; }

        /// <summary>
        /// When does the reward expire.
        /// </summary>
        DateTime ExpiryDate { get; }

        /// <summary>
        /// All the rewards for this drip package.
        /// </summary>
        IEnumerable<IRecurringReward> RecurringRewards { get; }

        /// <summary>
        /// How much time until the next reward is available.
        /// </summary>
        TimeSpan? TimeToNextReward { get; }
    }
}
