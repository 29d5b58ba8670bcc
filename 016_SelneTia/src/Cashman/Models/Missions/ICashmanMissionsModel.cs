namespace SelneTia.Cashman.Models.Missions
{
	using System;
	using System.Collections.Generic;
	using SelneTia.CyleBex.Core.Promises;
	using SelneTia.CyleBex.DataContracts;
	using SelneTia.CyleBex.DataContracts.Missions;
	using SelneTia.Framework.Mvp;
	using IMission = SelneTia.CyleBex.Domains.Missions.IMission;

	/// <summary>
	/// The player's missions as the UI sees them: the current and the coming-soon mission, their
	/// rewards and the events of the missions service.
	/// </summary>
	public interface ICashmanMissionsModel : IModel
	{
		event Action<IMissionProgressPush> MissionProgressUpdated;
		event Action<IEnumerable<IReward>> RewardsUnlocked;
		event Action RewardsCollectedSuccess;

		IEnumerable<IMission> Missions { get; }

		BindableProperty<IMission> CurrentMission { get; }

		bool HasCurrentMission { get; }

		BindableProperty<IMission> ComingSoonMission { get; }

		bool HasComingSoonMission { get; }

		bool HasCurrentMissionCompletedAndCollected { get; }

		bool HasCurrentMissionUncollectedRewards { get; }

		void CleanCache();

		IPromise UpdateOnce(int? gameId = null);

		void Synchronize();

		IPromise CollectRewards(IEnumerable<IReward> rewards);

		void SyncroniseRewardCoinsWithWallet(IEnumerable<IReward> rewards);
	}
}
