/*
 * Answers reward queries for the whole collection by chaining the season's albums, the orphaned
 * reward collection and every set in _setMap into one sequence, then asking each member in turn.
 * Collect and the reward sorting in the other part of the class use the same sequence.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using System.Collections;

namespace SelneTia.CyleBex.Domains.Collectables
{
    public partial class CollectablesManager
    {
        public event Action<IEnumerable<IReward>> RewardsUnlocked;

        public event Action RewardsUpdated;

        private IEnumerable<IMutableRewardable> AllRewardables
        {
            // Albums come from enumerating this manager, which yields Season.Albums, not
            // _albumMap. The sequence is rebuilt on every access.
            get { return this.Cast<IMutableRewardable>().Concat(new IMutableRewardable[] { _orphanedRewards }).Concat(_setMap.Values.Cast<IMutableRewardable>()); }
        }

        public IEnumerable<IReward> UncollectedRewards => AllRewardables.SelectMany(r => r.UncollectedRewards);

        public IEnumerable<IReward> CollectedRewards => AllRewardables.SelectMany(r => r.CollectedRewards);

        public IEnumerable<IReward> UnlockedRewards => AllRewardables.SelectMany(r => r.UnlockedRewards);

        public bool IsCollected(IReward reward)
        {
            return AllRewardables.Any(r => r.IsCollected(reward));
        }

        public bool IsAvailableToCollect(IReward reward)
        {
            return AllRewardables.Any(r => r.IsAvailableToCollect(reward));
        }

        public bool IsReceived(IReward reward)
        {
            return AllRewardables.Any(r => r.IsReceived(reward));
        }

        public IUncollectedReward GetUncollectedReward(IReward reward)
        {
            // The first call only finds the matching rewardable and the second fetches its value
            // again. The result is null when no rewardable holds the reward.
            var rewardable = AllRewardables.FirstOrDefault(r => r.GetUncollectedReward(reward) != null);
            return rewardable != null ? rewardable.GetUncollectedReward(reward) : null;
        }
    }
}
