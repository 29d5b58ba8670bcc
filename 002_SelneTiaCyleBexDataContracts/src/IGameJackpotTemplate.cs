/*
 * Per-game jackpot template: an id, win top-ups grouped by bet level, and a dictionary of scalable
 * multipliers keyed and valued by longs.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IGameJackpotTemplate
    {
        int Id { get; }

        ICollection<IJackpotWinTopups> WinTopups { get; }

        IDictionary<long, long> ScalableMultipliers { get; }
    }
}
