using System;
using System.Collections.Generic;
using System.Linq;

namespace SelneTia.CyleBex.Domains.Missions.Impl
{
    using DataContracts;
    /// <summary>
    /// An exhaustive data structure which classifies rewards as available, collected, or unavailable.
    /// </summary>
    /// <remarks>
    /// A reward is marked as received as it is being applied to the account, particularly for missions. If
    /// the reward does not require user input (i.e. collecting), the reward is considered ready for use.
    /// Otherwise, we mark the reward as to be received and wait for the user to collect their rewards.
    /// 
    /// However, by checking the follow-up balance, we are wary that the user may have picked up rewards
    /// accidentally in the master balance. Hence, we mark those rewards as "Inferred Collected." This means
    /// we show them as collected within the app, and once the user navigates to the master collect screen,
    /// the client updates accordingly altogether (rewards will no longer appear as to-be-received,
    /// available, nor collected).
    /// 
    /// If additional checks are strictly required, it is recommended to call
    ///     <see cref="IsReceived(IReward)">IsReceived</see>,
    ///     <see cref="IsAvailableToCollect(IReward)">IsAvailableToCollect</see>, and
    ///     <see cref="IsCollected(IReward)">IsCollected</see>.
    /// </remarks>
    class RewardCollection : IMutableRewardable
    {
        /// <summary>
        /// Equality is by Id alone, so two distinct reward instances with the same Id share one
        /// slot in the dictionary and in both sets.
        /// </summary>
        private class RewardComparer : IEqualityComparer<IReward>
        {
            public bool Equals(IReward x, IReward y)
            {
                // When both are null, the two ids are null and compare equal. When only one is
                // null, they compare unequal.
                return x?.Id == y?.Id;
            }

            /// <summary>
            /// This dereferences obj without a null check, so a null key throws here before Equals
            /// is reached.
            /// </summary>
            public int GetHashCode(IReward obj) => obj.Id;
        }

        static readonly IEqualityComparer<IReward> KeyComparer = new RewardComparer();
        /// <summary>
        /// Each key is a reward template. A null value means the template is known but not yet
        /// received, and a non-null value holds the received entry.
        /// </summary>
        readonly IDictionary<IReward, IUncollectedReward> _rewards
            = new Dictionary<IReward, IUncollectedReward>(KeyComparer);
        readonly HashSet<IReward> _pendingRewards = new HashSet<IReward>(KeyComparer);
        readonly HashSet<IReward> _inferredCollectedRewards = new HashSet<IReward>(KeyComparer);

        public IEnumerable<IReward> UncollectedRewards
            => _rewards.Keys
                .Where(r => IsReceived(r) && !IsCollected(r));
        public IEnumerable<IReward> CollectedRewards => _rewards.Keys.Where(IsCollected);
        public IEnumerable<IReward> UnlockedRewards => _rewards.Keys.Where(IsReceived);

        public event Action<IEnumerable<IReward>> RewardsUnlocked;
        public event Action RewardsUpdated;

        /// <summary>
        /// Pending rewards are the ones that are expected but are not yet present in an uncollected
        /// update. A null sequence is ignored.
        /// </summary>
        public void AddPending(IEnumerable<IReward> rewards)
        {
            if (rewards == null) return;
            foreach (var reward in rewards) _pendingRewards.Add(reward);
        }

        /// <summary>
        /// Only rewards that are already tracked as templates are marked as collected. Unknown ids
        /// are skipped, and they stay out of the pending set too.
        /// </summary>
        public void Collect(IEnumerable<IReward> rewards)
        {
            foreach (var reward in rewards)
            {
                if (!_rewards.ContainsKey(reward)) continue;
                _inferredCollectedRewards.Add(reward);
                _pendingRewards.Remove(reward);
            }
        }

        /// <summary>
        /// Update the complete reward collection with the new UncollectedRewards data structure.
        /// </summary>
        public void Update(IEnumerable<IUncollectedReward> rewards)
        {
            // This collects rewards whose value goes from null to non-null in this update, so
            // RewardsUnlocked only reports first-time unlocks.
            var newFocus = new List<IReward>();
            foreach (var obj in rewards)
            {
                // An entry is ignored unless its template was registered earlier through
                // Update(IEnumerable<IReward>). This method never adds new keys.
                if (obj?.Item?.Id == null || !_rewards.ContainsKey(obj.Item)) continue;

                if (_rewards[obj.Item] == null)
                {
                    newFocus.Add(obj.Item);
                    // The key is removed and then added back, so the stored key becomes obj.Item
                    // and is no longer the template instance.
                    _rewards.Remove(obj.Item);
                }

                _rewards[obj.Item] = obj;
                _pendingRewards.Remove(obj.Item);
            }

            // Anything that is still pending after the update never came back as uncollected. It
            // is treated as collected elsewhere, and the pending set itself is not cleared.
            _inferredCollectedRewards.UnionWith(_pendingRewards);

            if (newFocus.Any())
            {
                RewardsUnlocked?.Invoke(newFocus);
            }

            // This fires on every call, even when nothing changed. RewardsUnlocked fires first,
            // and only when something was newly unlocked.
            RewardsUpdated?.Invoke();
        }

        /// <summary>
        /// Update the complete reward collection with the new Rewards (not UncollectedRewards)
        /// data structure.
        /// </summary>
        public void Update(IEnumerable<IReward> rewardTemplates)
        {
            // A null sequence leaves the collection untouched, so it does not clear it.
            if (rewardTemplates == null) return;

            // This starts from every known key and takes out each one that is still present.
            // Whatever is left has vanished from the templates and is dropped, along with any
            // received data it held.
            var missingRewards = new HashSet<IReward>(_rewards.Keys, KeyComparer);

            foreach (var template in rewardTemplates)
            {
                if (!_rewards.ContainsKey(template))
                {
                    // A new template starts out unreceived. No event is raised by this overload.
                    _rewards[template] = null;
                    continue;
                }

                missingRewards.Remove(template);
            }

            foreach (var reward in missingRewards)
            {
                _rewards.Remove(reward);
            }
        }

        public bool IsReceived(IReward reward) =>
            reward != null && _rewards.ContainsKey(reward) && (_rewards[reward] != null);
        public IUncollectedReward GetUncollectedReward(IReward reward)
        {
            return reward == null || !_rewards.ContainsKey(reward) ? null : _rewards[reward];
        }
        /// <summary>
        /// The inferred set makes a reward count as collected even when it was never received or
        /// its entry says it is not collected.
        /// </summary>
        public bool IsCollected(IReward reward) =>
            (IsReceived(reward) && _rewards[reward].Collected) || (_inferredCollectedRewards?.Contains(reward) ?? false);
        /// <summary>
        /// This ignores the inferred set, so a reward can be both collected and available to
        /// collect at once.
        /// </summary>
        public bool IsAvailableToCollect(IReward reward) =>
            IsReceived(reward) && !_rewards[reward].Collected;
    }
}
