using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts.Tournaments
{
    /// <summary>
    /// One active tournament round, with its template, timing and the player's groups.
    /// </summary>
    public interface ITournamentData
    {
        /// <summary>
        /// Tournament template certain fields of information.
        /// </summary>
        ITournamentTemplate Template { get; }

        /// <summary>
        /// Start time of the current, active round for this tournament.
        /// </summary>
        DateTime StartTime { get; }

        /// <summary>
        /// The end time of the current, active round for this tournament.
        /// </summary>
        DateTime EndTime { get; }

        /// <summary>
        /// Last time for users to collect their prizes for a given round from a tournament from endtime. 
        /// After this time, the round is purged. But can be started again depending on the runDelay.
        /// </summary>
        DateTime GracePeriodEnd { get; }

        /// <summary>
        /// The time when the tournament is rolling over to the next round.
        /// Exists for the current, just ended round if it has already rollover to the next round.
        /// Null value otherwise.
        /// </summary>
        Nullable<DateTime> NextStartTime { get; }

        /// <summary>
        /// The player's group in this tournament.
        /// </summary>
        IEnumerable<IGroup> Groups { get; }
    }
}
