/*
 * Internal writable quest that receives quest data and game configuration, carries an instance id,
 * and raises events when objectives are added or removed.
 */
using System;
using System.Collections.Generic;

using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;

namespace SelneTia.CyleBex.Domains.Missions {
	internal interface IMutableQuest : IQuest, IDisposable {

		void Update(DataContracts.Missions.IQuest data);
		/// <summary>
		/// Takes the games configuration on its own, separate from the quest data overload.
		/// </summary>
		void Update(IGamesConfiguration gamesConfiguration);

		string InstanceId { get; }

		event Action<IEnumerable<IObjective>> ObjectivesAdded;
        event Action<IEnumerable<IObjective>> ObjectivesRemoved;
	}
}
