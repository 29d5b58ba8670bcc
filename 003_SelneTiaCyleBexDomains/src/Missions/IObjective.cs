/*
 * Public view of a mission objective: name, description, type, completion and progress figures,
 * and rewards. It also holds the targets, conditions and limits that define it, with Updated,
 * Completed and Reset events.
 */
using System;
using System.Collections.Generic;

using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;

namespace SelneTia.CyleBex.Domains.Missions {
	/// <summary>
	/// Implements IEnumerable of targets, so foreach over an objective walks
	/// IMissionObjectiveTarget values.
	/// </summary>
	public interface IObjective : IEnumerable<IMissionObjectiveTarget>, IRewardable {
		string Name { get; }
		string Description { get; }

		MissionObjectiveType Type { get; }


		event Action Updated;

		event Action<IEnumerable<IReward>> Completed;

		event Action Reset;

		bool IsCompleted { get; }

		float AccumulatedProgress { get; }
		float AverageProgress { get; }

		IEnumerable<IReward> Rewards { get; }

		int TargetCount { get; }
		int CompletedTargetCount { get; }
		IEnumerable<IMissionObjectiveTarget> Targets { get; }
		IEnumerable<IRequirement> Conditions { get; }
		IEnumerable<IMissionObjectiveLimit> Limits { get; }
	}
}
