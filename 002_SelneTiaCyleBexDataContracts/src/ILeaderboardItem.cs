/*
 * One leaderboard entry: a string id and a level that, as a uint, is never negative.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ILeaderboardItem
    {
        string Id { get; }
        uint Level { get; }
    }
}
