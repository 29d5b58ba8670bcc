/*
 * Internal milestone reward refreshed from its data contract, with its reached flag set explicitly
 * through SetReach.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Missions {
	internal interface IMutableObjectiveCountReward : IObjectiveCountReward {
		void Update(DataContracts.Missions.IObjectiveCountReward objectiveCountReward);

		void SetReach(bool isReached);
	}
}
