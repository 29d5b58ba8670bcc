/*
 * Internal writable objective updated from incoming objective data, with an instance id and the
 * reward update and collect calls of IMutableRewardable.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;

namespace SelneTia.CyleBex.Domains.Missions {
	internal interface IMutableObjective : IObjective, IMutableRewardable {

		void Update(DataContracts.Missions.IMissionObjective objective);

		string InstanceId { get; }
	}
}
