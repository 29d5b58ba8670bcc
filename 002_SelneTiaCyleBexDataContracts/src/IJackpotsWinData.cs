/*
 * Jackpot win response: an error slot, the jackpot statuses, the list of wins and the updated
 * player.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IJackpotsWinData : IErrorableData
    {
        IEnumerable<IJackpotStatus> Jackpots { get; }

        IEnumerable<IJackpotWin> JackpotWins { get; }

        IPlayer User { get; }
    }
}
