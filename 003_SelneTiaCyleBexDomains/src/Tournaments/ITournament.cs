using System;
using System.Collections.Generic;

using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Tournaments;


namespace SelneTia.CyleBex.Domains.Tournaments {
	/// <summary>
	/// Disabled is first, so a default TournamentState reads as Disabled.
	/// </summary>
	public enum TournamentState {
		Disabled,
		Running,
		Grace,
		Pending,
		Limbo,
		Disqualified
	}

	/// <summary>
	/// Equatable, so tournaments in collections are compared through Equals.
	/// </summary>
	public interface ITournament : IEquatable<ITournament> {

		event Action<IGameConfiguration> GameRemoved;
		event Action<IGameConfiguration> GameAdded;

		event Action<TournamentState> StateChanged;
		event Action Updated;

		event Action<IEnumerable<IGroup>> GroupsUpdated; 

		IEnumerable<IGameConfiguration> AssignedGames { get; }
		IEnumerable<IGroup> ActiveGroups { get; }
		
		bool HasQualified { get; }

		/// <summary>
		/// UserEligibleForPayout is a member separate from HasQualified.
		/// </summary>
		bool UserEligibleForPayout { get; }

		IEnumerable<IPayoutTier> UserPayoutTiers { get; }

		long HighestPotAmount { get; }

		ContributionType Contribution { get; }

		/// <summary>
		/// Gets the state of this individual tournament for this player
		/// </summary>
		TournamentState State { get; }

		/// <summary>
		/// Gets the amount of time until the the next start time, zero or negative if the
		/// start time is not pending
		/// </summary>
		TimeSpan UntilStart { get; }

		/// <summary>
		/// Gets the amount of time until the end time, zero or negative if the
		/// end time has passed
		/// </summary>
		TimeSpan UntilEnd { get; }

		/// <summary>
		/// Gets the amount of time until the close after end time, zero or negative if the
		/// grace period has passed.
		/// </summary>
		TimeSpan UntilGracePeriodEnd { get; }

		/// <summary>
		/// Gets the amount of time till the next period in the recurring tournament starts
		/// </summary>
		TimeSpan? UntilNextStart { get; }

		/// <summary>
		/// RunTimePercentage is a float derived alongside total and current run time; its scale is
		/// not fixed here.
		/// </summary>
		TimeSpan TotalRunTime { get; }

		TimeSpan CurrentRunTime { get; }

		float RunTimePercentage { get; }
	}

	/// <summary>
	/// Internal writable tournament; Disqualify sets the Disqualified state on purpose.
	/// </summary>
	internal interface ITournamentWritable : ITournament, IEquatable<ITournament>, IDisposable {

		void Update(ITournamentData update);

		void UpdateTemplate(ITournamentTemplate template);

		void UpdateGroups(IEnumerable<IGroup> groups);

		void AssignToGame(IGameConfiguration game);

		/// <summary>
		/// Removal takes a game id, while assignment takes the whole configuration.
		/// </summary>
		void RemoveFromGame(int gameId);

		void Disqualify();

		int TemplateId { get; }
	}


}
