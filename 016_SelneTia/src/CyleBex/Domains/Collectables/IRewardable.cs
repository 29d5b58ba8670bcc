/*
 * Reward view shared by anything that grants rewards. It splits rewards into uncollected,
 * collected and unlocked lists, answers per-reward status questions, and raises events when
 * rewards unlock or change.
 */
namespace SelneTia.CyleBex.Domains.Collectables
{
    using System;
    using System.Collections.Generic;
    using SelneTia.CyleBex.DataContracts;

    public interface IRewardable
    {
        IEnumerable<IReward> UncollectedRewards { get; }
        IEnumerable<IReward> CollectedRewards { get; }
        IEnumerable<IReward> UnlockedRewards { get; }

        event Action<IEnumerable<IReward>> RewardsUnlocked;
        event Action RewardsUpdated;

        bool IsCollected(IReward reward);
        bool IsAvailableToCollect(IReward reward);
        bool IsReceived(IReward reward);
        
        IUncollectedReward GetUncollectedReward(IReward reward);
    }
}
