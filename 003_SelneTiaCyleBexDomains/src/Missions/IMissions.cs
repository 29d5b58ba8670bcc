/*
 * Collection-level access to missions and quests. The reader enumerates missions, lists all and
 * current missions and quests, filters by game and raises add, remove, time frame, reset and
 * update events. The writer receives configuration, mission and quest data, game configuration,
 * progress pushes and uncollected rewards through Update overloads, and collects rewards.
 */
using System;
using System.Collections.Generic;

using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;

namespace SelneTia.CyleBex.Domains.Missions {

	public interface IMissionsReader : IEnumerable<IMission>, IRewardable {

		IEnumerable<IQuest> Quests { get; }

		IEnumerable<IMission> Missions { get; }

		IEnumerable<IMission> CurrentMissions { get; }
		
		IEnumerable<IQuest> CurrentQuests { get; }

		
		IEnumerable<IReward> OrphanedRewards { get; }

		IEnumerable<IMission> GetCurrentMissionsForGame(IGameConfiguration game);

		IEnumerable<IObjective> GetObjectivesForGame(IGameConfiguration game);

		event Action<IEnumerable<IMission>> MissionsRemoved;
		event Action<IEnumerable<IMission>> MissionsAdded;

		event Action<IEnumerable<IQuest>> QuestsRemoved;
		event Action<IEnumerable<IQuest>> QuestsAdded;

		event Action<TimeSpan> TimeFrameUpdated;

		event Action Reset;

		event Action Updated;
	}

	/// <summary>
	/// The writer extends the reader, so code holding a writer can also subscribe to every reader
	/// event.
	/// </summary>
	public interface IMissionsWriter : IMissionsReader {

		void Update(IMissionsConfiguration configuration);

		/// <summary>
		/// The qualifier selects the data contract IMission. An unqualified name here would resolve
		/// to the domain IMission in this namespace.
		/// </summary>
		void Update(IEnumerable<DataContracts.Missions.IMission> missions);

		void Update(IGamesConfiguration games);

		void Update(IMissionProgressPush progress);

		void Update(IEnumerable<DataContracts.Missions.IQuest> data);

		void Update(IEnumerable<IUncollectedReward> rewards);

		void Collect(IEnumerable<IReward> rewards);


		TimeSpan TimeFrame { get; }

		void DoReset();

		event Action MissionOrObjectiveCompleted;
	}
}
