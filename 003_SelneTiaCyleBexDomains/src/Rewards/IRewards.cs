/*
 * Reward tracking contracts, optionally scoped by a RewardSource. The reader answers collected and
 * available checks, lets callers watch one reward or a whole source through callbacks, and lists
 * collected and uncollected rewards. The writer syncs and updates uncollected rewards, collects
 * them by id and clears.
 */
using System;
using System.Collections.Generic;

using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Rewards {
	/// <summary>
	/// A struct with public fields, so it is copied by value when passed or stored, including as
	/// RewardSource?.
	/// </summary>
	public struct RewardSource {
		public string Id;
		public RewardSourceType Type;
	};
	
	public interface IRewardsReader {

		/// <summary>
		/// source is nullable and defaults to null, so each per-reward query can be called without
		/// a source.
		/// </summary>
		bool IsCollected(IReward reward, RewardSource? source=null);

		bool IsAvailableForCollection(IReward reward, RewardSource? source=null);

		void WatchReward(IReward reward, Action<IReward, bool> callback, RewardSource? source=null);

		void UnwatchReward(IReward reward, Action<IReward, bool> callback, RewardSource? source=null);

		/// <summary>
		/// Unlike the per-reward calls, source is required here and the callback receives a
		/// dictionary from reward to bool.
		/// </summary>
		void WatchSource(Action<IDictionary<IReward, bool>> callback, RewardSource source);

		void UnwatchSource(Action<IDictionary<IReward, bool>> callback, RewardSource source);


		event Action<IEnumerable<IReward>> RewardsAdded;
		event Action Updated;


		IEnumerable<IReward> GetUncollectedRewards(RewardSource? source=null);

		IEnumerable<IReward> GetCollectedRewards(RewardSource? source=null);
	}

	public interface IRewardsWriter : IRewardsReader {
		/// <summary>
		/// Overloads the reader's GetUncollectedRewards by parameter type: this one takes rewards
		/// and returns IUncollectedReward values.
		/// </summary>
		IEnumerable<IUncollectedReward> GetUncollectedRewards(IEnumerable<IReward> rewards);

		void Sync(IEnumerable<IUncollectedReward> rewards);

		void Update(IEnumerable<IUncollectedReward> rewards);

		void Collect(IEnumerable<int> uncollectedRewardIds);

		void Clear();
	}
}
