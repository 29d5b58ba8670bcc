/*
 * Milestone reward tied to an integer target count, with its rewards, a reached flag and a Reached
 * event.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Missions {
	public interface IObjectiveCountReward {
		event Action Reached;

		int TargetCount { get; }

		IEnumerable<IReward> Rewards { get; }

		bool IsReached { get; }
	}
}
