/*
 * One leaderboard row: player identity, rank, points, and the display name, image and country
 * code.
 */
namespace SelneTia.CyleBex.DataContracts.Tournaments
{
    public interface ITournamentLeaderboardEntry
    {
        string UserId { get; }
        int Rank { get; }
        int Points { get; }
        string Name { get; }
        string Image { get; }
        string CountryCode { get; }
    }
}
