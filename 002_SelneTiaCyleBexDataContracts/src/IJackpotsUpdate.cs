/*
 * Jackpot update response: an error slot plus a list of jackpot statuses.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IJackpotsUpdate : IErrorableData
    {
        IEnumerable<IJackpotStatus> Jackpots { get; }
    }
}
