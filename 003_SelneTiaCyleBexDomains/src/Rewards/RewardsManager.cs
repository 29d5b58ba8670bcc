/*
 * Keeps a per-reward record of collectable and collected reward entries, grouped by reward Id, and
 * reports changes to subscribers. Update and Sync store incoming entries, while Collect moves
 * entries to the collected side by their UncollectedRewardId. Watchers subscribe either to one
 * reward on a channel or to a whole channel, and channels come from CreateChannel and
 * CreateChannels. Each writer builds an empty change map per registered channel, fills it while
 * storing entries, then raises per-reward callbacks, RewardsAdded, source callbacks and Updated in
 * that order.
 */
using SelneTia.CyleBex.DataContracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelneTia.CyleBex.Domains.Rewards
{
    public class RewardsManager : IRewardsWriter, IRewardsReader
    {
        #region IRewardsReader
	    /// <summary>
	    /// Receives the Item of every entry passed to Update or Sync, including entries already
	    /// known or already collected.
	    /// </summary>
	    public event Action<IEnumerable<IReward>> RewardsAdded;
        /// <summary>
        /// Raised last by Update, Sync and Collect, but not by Clear.
        /// </summary>
        public event Action Updated;

        /// <summary>
        /// True only when no uncollected entry for this reward matches the source filter and at
        /// least one collected entry does.
        /// </summary>
        public bool IsCollected(IReward reward, RewardSource? source = null)
        {
            return !(_uncollectedRewards.ContainsKey(reward)
                && _uncollectedRewards[reward].Any(arg => source.IsFrom(arg)))
                && _collectedRewards.ContainsKey(reward)
                && _collectedRewards[reward].Any(arg => source.IsFrom(arg));
        }

        public bool IsAvailableForCollection(IReward reward, RewardSource? source = null)
        {
            return _uncollectedRewards.ContainsKey(reward) && _uncollectedRewards[reward].Any(arg => source.IsFrom(arg));
        }

        /// <summary>
        /// Delegates for one reward and channel are combined with +=, so the same callback added
        /// twice fires twice.
        /// </summary>
        public void WatchReward(IReward reward, Action<IReward, bool> callback, RewardSource? source = null)
        {
            IDictionary<int, Action<IReward, bool>> callbacks;
            if (!_rewardWatchers.TryGetValue(reward, out callbacks))
            {
                callbacks = new Dictionary<int, Action<IReward, bool>>();
                _rewardWatchers[reward] = callbacks;
            }

            var channel = source.CreateChannel();
            if (callbacks.ContainsKey(channel))
            {
                callbacks[channel] += callback;
                return;
            }

            callbacks[channel] = callback;
        }

        /// <summary>
        /// Removing the last delegate on a channel drops that channel, and removing the last
        /// channel drops the reward, so the watcher map keeps no empty entries.
        /// </summary>
        public void UnwatchReward(IReward reward, Action<IReward, bool> callback, RewardSource? source = null)
        {
            var channel = source.CreateChannel();
            if (!_rewardWatchers.ContainsKey(reward) || !_rewardWatchers[reward].ContainsKey(channel))
            {
                return;
            }

            _rewardWatchers[reward][channel] -= callback;
            if (_rewardWatchers[reward][channel] == null)
            {
                _rewardWatchers[reward].Remove(channel);
            }

            if (_rewardWatchers[reward].Count == 0)
            {
                _rewardWatchers.Remove(reward);
            }
        }

        /// <summary>
        /// Unlike reward watchers, a source watcher needs a source, and its channel receives a map
        /// of reward to collected flag.
        /// </summary>
        public void WatchSource(Action<IDictionary<IReward, bool>> callback, RewardSource source)
        {
            var channel = source.CreateChannel();
            if (!_sourceWatchers.ContainsKey(channel))
            {
                _sourceWatchers[channel] = callback;
                return;
            }

            _sourceWatchers[channel] += callback;
        }

        public void UnwatchSource(Action<IDictionary<IReward, bool>> callback, RewardSource source)
        {
            var channel = source.CreateChannel();
            if (!_sourceWatchers.ContainsKey(channel))
            {
                return;
            }

            _sourceWatchers[channel] -= callback;
            if (_sourceWatchers[channel] == null)
            {
                _sourceWatchers.Remove(channel);
            }
        }

        /// <summary>
        /// The query is lazy and reads the current state when enumerated; a reward with several
        /// matching entries is yielded once per entry.
        /// </summary>
        public IEnumerable<IReward> GetUncollectedRewards(RewardSource? source = null)
        {
            return _uncollectedRewards
                .SelectMany(arg => arg.Value)
                .Where(arg => source.IsFrom(arg))
                .Select(arg => arg.Item);
        }

        public IEnumerable<IReward> GetCollectedRewards(RewardSource? source = null)
        {
            return _collectedRewards
                .SelectMany(arg => arg.Value)
                .Where(arg => source.IsFrom(arg))
                .Select(arg => arg.Item);
        }

        /// <summary>
        /// Rewards are de-duplicated by Id first, and the result concatenates every stored
        /// uncollected entry of each known reward.
        /// </summary>
        public IEnumerable<IUncollectedReward> GetUncollectedRewards(IEnumerable<IReward> rewards)
        {
            IEnumerable<IUncollectedReward> result = new List<IUncollectedReward>();
            return rewards.Distinct(Comparer)
                .Where(reward => _uncollectedRewards.ContainsKey(reward))
                .Aggregate(result, (current, reward) => current.Concat(_uncollectedRewards[reward]));
        }
        #endregion

        #region IRewardsWriter implementation
        public void Update(IEnumerable<IUncollectedReward> rewards)
        {
            var newRewards = new List<IReward>();
            // One empty change map per channel registered now, so NotifySources can index every
            // channel it iterates.
            var changes = _sourceWatchers.ToDictionary(watcher => watcher.Key,
                watcher => new Dictionary<IReward, bool>(Comparer));

            // Each entry is stored and recorded before its reward watchers run, so a callback that
            // queries this manager already sees the new state.
            foreach (var reward in rewards)
            {
                StoreReward(reward);
                AddChanges(changes, reward);
                newRewards.Add(reward.Item);

                NotifyRewardWatchers(reward, reward.Collected);
            }

            if (newRewards.Count > 0)
            {
                RewardsAdded?.Invoke(newRewards);
            }

            NotifySources(changes);
            Updated?.Invoke();
        }

        public void Sync(IEnumerable<IUncollectedReward> rewards)
        {
            // Snapshot of all current uncollected entries; whatever the incoming list does not
            // mention is dropped after the loop.
            var rewardsLeft = new HashSet<IUncollectedReward>(_uncollectedRewards
                .SelectMany(arg => arg.Value), UncollectedComparer);

            var newRewards = new List<IReward>();
            var changes = _sourceWatchers.ToDictionary(watcher => watcher.Key,
                watcher => new Dictionary<IReward, bool>(Comparer));

            foreach (var reward in rewards)
            {
                StoreReward(reward);
                AddChanges(changes, reward);
                newRewards.Add(reward.Item);
                rewardsLeft.Remove(reward);

                NotifyRewardWatchers(reward, reward.Collected);
            }

            if (newRewards.Count > 0)
            {
                RewardsAdded?.Invoke(newRewards);
            }

            NotifySources(changes);
            // These removals happen after source watchers were notified and report nothing, so
            // watchers only learn of them through Updated.
            foreach (var reward in rewardsLeft)
            {
                _uncollectedRewards[reward.Item].Remove(reward);
            }
            Updated?.Invoke();
        }

        public void Collect(IEnumerable<int> uncollectedRewardIds)
        {
            // ToArray is required: the loop below removes from _uncollectedRewards, and
            // enumerating a dictionary while changing it throws. Contains on the id list is a
            // linear scan per entry.
            var rewards = _uncollectedRewards.SelectMany(arg => arg.Value)
                .Where(arg => arg.UncollectedRewardId.HasValue
                    && uncollectedRewardIds.Contains(arg.UncollectedRewardId.Value)).ToArray();

            var changes = _sourceWatchers.ToDictionary(watcher => watcher.Key,
                watcher => new Dictionary<IReward, bool>(Comparer));

            foreach (var reward in rewards)
            {
                AddReward(_collectedRewards, reward);
                RemoveReward(_uncollectedRewards, reward);
                // The entry's own Collected flag may still be false, so true is forced into the
                // change maps.
                AddChanges(changes, reward, true);

                NotifyRewardWatchers(reward, true);
            }

            NotifySources(changes);
            Updated?.Invoke();
        }

        /// <summary>
        /// Watchers are cleared too, so subscribers must register again; event handlers stay
        /// attached.
        /// </summary>
        public void Clear()
        {
            _uncollectedRewards.Clear();
            _collectedRewards.Clear();
            _rewardWatchers.Clear();
            _sourceWatchers.Clear();
        }
        #endregion

        #region Private helpers
        private void NotifySources(IDictionary<int, Dictionary<IReward, bool>> changes)
        {
            foreach (var watch in _sourceWatchers)
            {
                // Channels with no recorded change are skipped, so a source callback never
                // receives an empty map.
                if (changes[watch.Key].Count > 0)
                {
                    watch.Value?.Invoke(changes[watch.Key]);
                }
            }
        }

        private void NotifyRewardWatchers(IUncollectedReward reward, bool isCollected)
        {
            if (!_rewardWatchers.ContainsKey(reward.Item))
            {
                return;
            }

            // An entry can belong to several channels, and only the watchers on those channels are
            // called.
            var channels = reward.CreateChannels();
            foreach(var watcher in _rewardWatchers[reward.Item].Where(arg => channels.Contains(arg.Key)))
            {
                watcher.Value?.Invoke(reward.Item, isCollected);
            }
        }

        private static void AddChanges(IDictionary<int, Dictionary<IReward, bool>> source,
            IUncollectedReward reward, bool? overwrite = null)
        {
            // No source watchers means every change map would be discarded, so nothing is
            // computed.
            if (source.Count <= 0)
            {
                return;
            }

            var channels = reward.CreateChannels();
            foreach (var entry in source.Where(arg => channels.Contains(arg.Key)))
            {
                // Maps are keyed by reward Id, so when two entries for the same reward arrive in
                // one batch, the later one's value wins.
                entry.Value[reward.Item] = overwrite ?? reward.Collected;
            }
        }

        private static void RemoveReward(IDictionary<IReward, HashSet<IUncollectedReward>> collection,
            IUncollectedReward reward)
        {
            if (!collection.ContainsKey(reward.Item))
            {
                return;
            }

            collection[reward.Item].Remove(reward);
            // Empty sets are removed so that ContainsKey means "has at least one entry".
            if (collection[reward.Item].Count == 0)
            {
                collection.Remove(reward.Item);
            }
        }

        /// <summary>
        /// A collected reward is kept with the collected ones and is no longer to collect.
        /// </summary>
        private void StoreReward(IUncollectedReward reward)
        {
            // Example: an entry with UncollectedRewardId 7 first stored uncollected, then sent
            // again with Collected true, is added to the collected set and the uncollected entry
            // with id 7 is removed.
            AddReward(reward.Collected ? _collectedRewards : _uncollectedRewards, reward);
            if (reward.Collected)
            {
                RemoveReward(_uncollectedRewards, reward);
            }
        }

        private static void AddReward(IDictionary<IReward, HashSet<IUncollectedReward>> collection,
            IUncollectedReward reward)
        {
            if (!collection.ContainsKey(reward.Item))
            {
                collection[reward.Item] = new HashSet<IUncollectedReward>(UncollectedComparer);
            }

            // HashSet.Add keeps the existing element when one with the same UncollectedRewardId is
            // present, so a later entry with the same id does not replace the stored object.
            collection[reward.Item].Add(reward);
        }
        #endregion
        #region Private fields
        /// <summary>
        /// Both stores map a reward, matched by Id, to the set of its entries, matched by
        /// UncollectedRewardId.
        /// </summary>
        private readonly IDictionary<IReward, HashSet<IUncollectedReward>> _collectedRewards
            = new Dictionary<IReward, HashSet<IUncollectedReward>>(Comparer);

        private readonly IDictionary<IReward, HashSet<IUncollectedReward>> _uncollectedRewards
            = new Dictionary<IReward, HashSet<IUncollectedReward>>(Comparer);

        /// <summary>
        /// Per reward, a channel number maps to the combined delegate for that channel.
        /// </summary>
        private readonly IDictionary<IReward, IDictionary<int, Action<IReward, bool>>> _rewardWatchers
            = new Dictionary<IReward, IDictionary<int, Action<IReward, bool>>>(Comparer);

        private readonly IDictionary<int, Action<IDictionary<IReward, bool>>> _sourceWatchers
            = new Dictionary<int, Action<IDictionary<IReward, bool>>>();
        #endregion

        #region Static comparers
        private static readonly RewardComparer Comparer = new RewardComparer();
        private static readonly UncollectedRewardComparer UncollectedComparer = new UncollectedRewardComparer();
        private class RewardComparer : IEqualityComparer<IReward>
        {
            public bool Equals(IReward x, IReward y)
            {
                // Two rewards are equal when their Id values match, and two nulls also count as
                // equal.
                return x?.Id == y?.Id;
            }

            public int GetHashCode(IReward obj)
            {
                return obj.Id;
            }
        }

        private class UncollectedRewardComparer : IEqualityComparer<IUncollectedReward>
        {
            public bool Equals(IUncollectedReward x, IUncollectedReward y)
            {
                // All entries with no UncollectedRewardId compare equal, so each set holds at most
                // one of them.
                return x?.UncollectedRewardId == y?.UncollectedRewardId;
            }

            public int GetHashCode(IUncollectedReward obj)
            {
                // A missing id hashes to int.MaxValue, which keeps hashing consistent with Equals
                // for those entries.
                return obj.UncollectedRewardId ?? int.MaxValue;
            }
        }
        #endregion
    }
}
