/*
 * Reward collection state extended by missions, objectives and the mission collection: three
 * reward lists and per-reward checks. It also looks up the matching uncollected record and raises
 * events for unlocked and updated rewards.
 */
using System;
using System.Collections.Generic;

using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Missions {
	public interface IRewardable {
		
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
