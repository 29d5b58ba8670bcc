/*
 * Declares a collection of jackpot wins that is queried and consumed by win type, with WinsUpdated
 * raised for changes. TryGetCurrentWin follows the usual try pattern.
 */
namespace SelneTia.CyleBex.Domains.Jackpots
{
    using System;
    using System.Collections.Generic;
    using DataContracts;

    public interface IJackpotWinCollection
    {
        event Action WinsUpdated;

        void ConsumeWin<T>(T win) where T : IJackpotWin;

        void ConsumeWins<T>(IEnumerable<T> wins) where T : IJackpotWin;

        ICollection<T> GetJackpotWins<T>() where T : IJackpotWin;

        bool TryGetCurrentWin<T>(out T win) where T : IJackpotWin;

        bool HasWins<T>() where T : IJackpotWin;
    }
}
