using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.DataContracts.Tournaments
{
    /// <summary>
    /// Response to a tournament update request, carrying error data as well.
    /// </summary>
    public interface ITournamentUpdate : IErrorableData
    {
        /// <summary>
        /// List of active tournaments available to the user with the current bet amount.
        /// </summary>
        IEnumerable<ITournamentData> Tournaments { get; }

        /// <summary>
        /// List of tournament wins for the user to be collected.
        /// </summary>
        IEnumerable<ITournamentWin> TournamentWins { get; }

        /// <summary>
        /// Current user information.
        /// </summary>
        IPlayer User { get; }

    }
}
