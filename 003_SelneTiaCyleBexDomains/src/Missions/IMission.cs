/*
 * Public view of a mission. It enumerates its objectives, reports progress as percentages and
 * averages, tracks milestones and rewards, and raises Updated, Completed and MilestoneReached. It
 * links to its ParentQuest and its Lifecycle. Through IRewardable it exposes collection state for
 * its rewards.
 */
using System;
using System.Collections.Generic;

using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;

namespace SelneTia.CyleBex.Domains.Missions {
	/// <summary>
	/// Unknown comes first and is therefore the default value of an unset ProgressionType.
	/// </summary>
	public enum ProgressionType {
		Unknown,
		Sequential,
		Parallel
	}

	/// <summary>
	/// Being IEnumerable&lt;IObjective&gt;, a mission can be used directly in foreach to walk
	/// objectives. It is also IDisposable.
	/// </summary>
	public interface IMission : IEnumerable<IObjective>, IRewardable, IDisposable {

		ILifecycle Lifecycle { get; }

		event Action Updated;

		event Action<IEnumerable<IReward>> Completed;
		
		event Action<IObjectiveCountReward> MilestoneReached;
		
		IEnumerable<IObjective> CompletedObjectives { get; }

		int CompletedObjectiveCount { get; }

		float PercentComplete { get; }

		float AccumulatedProgress { get; }

		float AverageProgress { get; }

		IEnumerable<IReward> Rewards { get; }

		IEnumerable<IReward> AllRewards { get; }

		IEnumerable<IObjectiveCountReward> Milestones { get; }

		int ReachedMilestones { get; }

		int MilestonesCount { get; }

		float MilestonesProgress { get; }

		string Name { get; }

		bool IsAssignedToGame(IGameConfiguration game);

		IQuest ParentQuest { get; }

		ProgressionType ProgressionType { get; }

		string DisplayType { get; }

		IEnumerable<IObjective> Objectives { get; }

		IEnumerable<int> GameIds { get; }
	}
}
