/*
 * Internal writable mission that takes incoming mission data and its parent quest, carries an
 * instance id, and raises events when objectives are added or removed.
 */
using System;
using System.Collections.Generic;

using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;

namespace SelneTia.CyleBex.Domains.Missions {
	internal interface IMutableMission : IMission, IDisposable, IMutableRewardable {

		/// <summary>
		/// The qualified name selects the data contract IMission rather than the domain IMission
		/// this interface extends.
		/// </summary>
		void Update(DataContracts.Missions.IMission data);

		void Update(IMutableQuest parentQuest);

		string InstanceId { get; }

		event Action<IEnumerable<IObjective>> ObjectivesAdded;
        event Action<IEnumerable<IObjective>> ObjectivesRemoved;
	}
}
