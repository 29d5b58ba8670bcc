/*
 * Tournament collection contracts. The reader enumerates tournaments, reports qualified
 * tournaments and highest pots overall or per game, lists wins, and raises add, remove, update and
 * win events. The manager is initialised with templates, game configuration and the user. It then
 * receives tournament data, per-template updates, game configuration and group changes, and
 * exposes wins as a consumable collection.
 */
using System;
using System.Collections.Generic;

using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Tournaments;


namespace SelneTia.CyleBex.Domains.Tournaments {
	/// <summary>
	/// Enumerating the reader yields ITournament values.
	/// </summary>
	public interface ITournamentsReader : IEnumerable<ITournament> {
		IEnumerable<ITournament> GetQualifiedTournamentsForGame(IGameConfiguration game);

		long GetHighestPotForGame(IGameConfiguration game);

		IEnumerable<ITournament> QualifiedTournaments { get; }

		IEnumerable<ITournamentWin> TournamentWins { get; }


		long GetHighestPot();

		event Action<IEnumerable<ITournament>> TournamentsRemoved;

		event Action<IEnumerable<ITournament>> TournamentsAdded;

		event Action<IEnumerable<ITournament>> Updated;

		event Action<IEnumerable<ITournamentWin>> WinsAdded;
	}

	public interface ITournamentsManager : ITournamentsReader {
		
		void Init(IEnumerable<ITournamentTemplate> templates, IGamesConfiguration gamesConfig, IPlayer user);

		/// <summary>
		/// Updates tournament data for the given game id, optionally an override currentGameId can be specified
		/// to update the "current" game tournament information
		/// </summary>
		void Update(IEnumerable<ITournamentData> updates, int? currentGameId=null);

		/// <summary>
		/// Takes a required templateId, where the Update overload above takes an optional
		/// currentGameId.
		/// </summary>
		void UpdateSingle(IEnumerable<ITournamentData> updates, int templateId);
		void Update(IGamesConfiguration gamesConfig);


		void UpdateGroups(int templateId, IEnumerable<IGroup> groups);


		IEnumerable<ITournament> GetAllTournamentsForGame(IGameConfiguration game);

		int GetId(ITournament tournament);
		/// <summary>
		/// Wins are exposed as an IConsumableCollection here, while the reader's TournamentWins is
		/// a plain IEnumerable.
		/// </summary>
		IConsumableCollection<ITournamentWin> WinCollection { get; }
	}
}
