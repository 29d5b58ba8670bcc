/*
 * An errorable result that carries leaderboard items as a read-only sequence.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ILeaderboard : IErrorableData
    {
        IEnumerable<ILeaderboardItem> LeaderboardItems { get; }
    }
}
