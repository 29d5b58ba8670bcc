/*
 * Holds rewards waiting to be collected, keyed by UncollectedRewardId, and remembers consumed ids
 * so a reward cannot be registered twice. Callers peek with TryFetchNext, then call Consume to
 * move the reward to the collected list.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SelneTia.CyleBex.Domains.ProgressionMeter.Impl {
	internal class RewardCollection : IRewardsProvider  {
		private IDictionary<int, IProgressionMeterReward> _uncollectedRewards = new Dictionary<int, IProgressionMeterReward>();
		private IList<int> _collectedRewardIds = new List<int>();

		public bool HasUncollectedRewards => _uncollectedRewards.Count > 0;
		public event Action<IProgressionMeterReward> NewReward;

		public bool TryFetchNext(out IProgressionMeterReward reward) {
			if(_uncollectedRewards.Count == 0) {
				reward = null;
				return false;
			}

			// Peeks at whichever entry the dictionary enumerates first without removing it, so
			// repeated calls return the same reward until Consume.
			reward = _uncollectedRewards.First().Value;
			return true;
		}

		public void Consume(IProgressionMeterReward reward) {
			// An id that is not waiting is ignored and is not recorded as collected.
			if (_uncollectedRewards.Remove(reward.UncollectedRewardId)) {
				_collectedRewardIds.Add(reward.UncollectedRewardId);
			}
		}

		public void Register(IProgressionMeterReward reward) {
			// Ids already waiting or already consumed are skipped, so NewReward fires once per id.
			if (_uncollectedRewards.ContainsKey(reward.UncollectedRewardId) || _collectedRewardIds.Contains(reward.UncollectedRewardId)){
				Log.Info(this, "Already registered reward id {0}", reward.UncollectedRewardId);
				return;
			}
			_uncollectedRewards[reward.UncollectedRewardId] = reward;

			if (NewReward != null) { NewReward(reward); }
		}

		public void Register(IEnumerable<IProgressionMeterReward> rewards) {
			foreach(IProgressionMeterReward reward in rewards) {
				Register(reward);
			}
		}

		public IEnumerator<IProgressionMeterReward> GetEnumerator()
		{
			foreach(var pair in _uncollectedRewards) 
			{
				yield return pair.Value;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
