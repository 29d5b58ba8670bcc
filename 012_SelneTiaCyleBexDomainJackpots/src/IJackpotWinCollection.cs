using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Jackpots
{
    /// <summary>
    /// Interface that allows client to trigger further updates on collection on useage of elements
    /// </summary>
    public interface IJackpotWinCollection
    {
        /// <summary>
        /// Raised so clients can refresh after wins are consumed or the collection otherwise
        /// changes.
        /// </summary>
        event System.Action WinsUpdated;
        /// <summary>
        /// Marks a single win as used; each consumed win is meant to leave the pending set.
        /// </summary>
        void ConsumeWin<T>(T win) where T : IJackpotWin;
        void ConsumeWins<T>(IEnumerable<T> wins) where T : IJackpotWin;
        ICollection<T> GetJackpotWins<T>() where T : IJackpotWin;
        /// <summary>
        /// Returns false when no win of type T is pending, leaving win at its default.
        /// </summary>
        bool TryGetCurrentWin<T>(out T win) where T : IJackpotWin;
        bool HasWins<T>() where T : IJackpotWin;
    }
}
