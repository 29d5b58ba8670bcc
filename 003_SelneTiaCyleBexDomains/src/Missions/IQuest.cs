/*
 * Public view of a quest as an enumerable group of missions with its own lifecycle, progress
 * figures, rewards and description. It raises Updated and Completed for itself and
 * MissionCompleted for its missions. MissionsAdded or MissionsRemoved fire when its set of
 * missions changes. It also filters missions and objectives by game.
 */
using System;
using System.Collections.Generic;

using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;

namespace SelneTia.CyleBex.Domains.Missions {
	public interface IQuest : IEnumerable<IMission>, IDisposable {
		ILifecycle Lifecycle { get; }

		event Action Updated;

		event Action<IEnumerable<IReward>> Completed;

		IEnumerable<IObjective> CompletedObjectives { get; }

		float PercentComplete { get; }

		float AccumulatedProgress { get; }

		float AverageProgress { get; }

		IEnumerable<IReward> Rewards { get; }

		IEnumerable<IReward> AllRewards { get; }

		string Name { get; }

		bool IsAssignedToGame(IGameConfiguration game);

		/// <summary>
		/// The payload is the list of rewards, as with Completed, not the mission itself.
		/// </summary>
		event Action<IEnumerable<IReward>> MissionCompleted;

		event Action<IEnumerable<IMission>> MissionsRemoved;
		event Action<IEnumerable<IMission>> MissionsAdded;

		IEnumerable<IMission> CompletedMissions { get; }

		string Description { get; }

		IEnumerable<IMission> GetCurrentMissionsForGame(IGameConfiguration game);
		IEnumerable<IObjective> GetObjectivesForGame(IGameConfiguration game);
	}
}
