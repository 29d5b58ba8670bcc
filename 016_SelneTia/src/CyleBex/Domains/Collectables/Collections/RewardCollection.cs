/*
 * Tracks rewards by their Id in three layers: known templates, records received from the backend,
 * and rewards counted as collected. The template Update sets which rewards exist and maps new ones
 * to null until an uncollected-reward Update attaches a received record. Collected state comes
 * from a record's own flag or from the inferred set. Collect fills that set directly, and it also
 * absorbs pending rewards that a received update did not confirm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Collectables.Collections
{
	/// <summary>
    /// Collection to wrap the users <c>IUncollectedReward</c>s
    /// </summary>
	internal class RewardCollection : IMutableRewardable
    {
        /// <summary>
        /// Rewards compare and hash by Id only, so separate instances of one reward share a slot.
        /// </summary>
        private class RewardComparer : IEqualityComparer<IReward>
        {
            #region IEqualityComparer<IReward> Members

            public bool Equals(IReward x, IReward y)
            {
                var xId = x?.Id;
                var yId = y?.Id;
                return xId.HasValue && yId.HasValue && xId.Value == yId.Value;
            }

            public int GetHashCode(IReward obj)
            {
                return obj.Id;
            }

            #endregion
        }

        private static readonly IEqualityComparer<IReward> KeyComparer = new RewardComparer();

        /// <summary>
        /// A null value means the template is known but not yet received; IsReceived depends on
        /// this.
        /// </summary>
        private readonly IDictionary<IReward, IUncollectedReward> _rewards = new Dictionary<IReward, IUncollectedReward>(KeyComparer);
        private readonly HashSet<IReward> _pendingRewards = new HashSet<IReward>(KeyComparer);
        /// <summary>
        /// Rewards counted as collected without a backend Collected flag.
        /// </summary>
        private readonly HashSet<IReward> _inferredCollectedRewards = new HashSet<IReward>(KeyComparer);

        /// <summary>
        /// Gets the received and uncollected rewards.
        /// </summary>
        /// <value>The uncollected rewards.</value>
        public IEnumerable<IReward> UncollectedRewards
        {
            get
            {
                return _rewards.Keys.Where(r => IsReceived(r) && !IsCollected(r));
            }
        }

        /// <summary>
        /// Gets the received and collected rewards.
        /// </summary>
        /// <value>The collected rewards.</value>
        public IEnumerable<IReward> CollectedRewards
        {
            get
            {
                return _rewards.Keys.Where(IsCollected);
            }
        }

        /// <summary>
        /// Gets all the rewards that we have received from the backend, i.e. <see cref="IUncollectedReward"/> != null.
        /// <para>Both the <see cref="CollectedRewards"/> and <see cref="UncollectedRewards"/> are a subset of this.</para>
        /// </summary>
        /// <value>The unlocked rewards.</value>
        public IEnumerable<IReward> UnlockedRewards
        {
            get
            {
                return _rewards.Keys.Where(IsReceived);
            }
        }

        public event Action<IEnumerable<IReward>> RewardsUnlocked;
        public event Action RewardsUpdated;
        
        #region IMutableRewardable Members

        public void AddPending(IEnumerable<IReward> rewards)
        {
            if (rewards == null) return;

            foreach (var reward in rewards)                
                _pendingRewards.Add(reward);
        }

        public void Collect(IEnumerable<IReward> rewards)
        {
            foreach (var reward in rewards)
            {
                // Rewards without a template are skipped.
                if (!_rewards.ContainsKey(reward)) continue;

                _inferredCollectedRewards.Add(reward);
                _pendingRewards.Remove(reward);
            }
        }

        public void Update(IEnumerable<IUncollectedReward> rewards)
        {
            var unlockedRewards = new List<IReward>();

            foreach (var reward in rewards)
            {
                // Updates for rewards with no template are ignored, so the template Update has to
                // come first.
                if (reward?.Item == null || !_rewards.ContainsKey(reward.Item)) continue;

                // A null record marks first receipt, which is what RewardsUnlocked reports; later
                // updates only replace the record.
                if (_rewards[reward.Item] == null)
                {
                    unlockedRewards.Add(reward.Item);
                    _rewards.Remove(reward.Item); // Remove and reinsert so that we don't update the hash code of an existing key, causing all future updates to create a duplicate instead of updating
                }

                _rewards[reward.Item] = reward;
                _pendingRewards.Remove(reward.Item);
            }
            
            // Example: pending A and B, and the update contains only A; A leaves the pending set,
            // while B stays pending and now counts as collected.
            _inferredCollectedRewards.UnionWith(_pendingRewards);

            if (unlockedRewards.Any()) RewardsUnlocked?.Invoke(unlockedRewards);
            // Raised on every call, even when no reward matched.
            RewardsUpdated?.Invoke();
        }

        public void Update(IEnumerable<IReward> rewardTemplates)
        {
            if (rewardTemplates == null) return;

            // Starts from every current key and crosses off each template that is named again;
            // whatever is left is removed, giving replace semantics.
            var hashSet = new HashSet<IReward>(_rewards.Keys, KeyComparer);
            foreach (var reward in rewardTemplates)
            {
                // New templates start unreceived, and known ones keep their received record.
                if (!_rewards.ContainsKey(reward))
                    _rewards[reward] = null;
                else
                    hashSet.Remove(reward);
            }

            foreach (var reward in hashSet)
                _rewards.Remove(reward);
        }
        #endregion

        public bool IsReceived(IReward reward)
        {
            return reward != null && _rewards.ContainsKey(reward) && _rewards[reward] != null;
        }

        public IUncollectedReward GetUncollectedReward(IReward reward)
        {
            if (reward == null || !_rewards.ContainsKey(reward))
                return null;
            
            return _rewards[reward];
        }

        public bool IsCollected(IReward reward)
        {
            // An inferred reward counts as collected even if it was never received.
            return (IsReceived(reward) && _rewards[reward].Collected)
                   || (_inferredCollectedRewards != null && _inferredCollectedRewards.Contains(reward));
        }

        public bool IsAvailableToCollect(IReward reward)
        {
            // Unlike IsCollected, this ignores the inferred set.
            return IsReceived(reward) && !_rewards[reward].Collected;
        }
    }
}
