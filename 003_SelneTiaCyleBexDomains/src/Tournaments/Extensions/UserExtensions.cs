/*
 * Stores one player in a static field shared by all callers, so leaderboard entries can be matched
 * to that player's game account id.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Tournaments;

namespace SelneTia.CyleBex.Domains.Tournaments.Extensions
{
    public static class UserExtensions
    {
        private static IPlayer _user;

        internal static void SetUser(this IPlayer user)
        {
            _user = user;
        }

        public static bool IsCurrentUser(this ITournamentLeaderboardEntry entry)
        {
            // Returns false until SetUser has stored a non-null player.
            return _user != null && _user.GameAccountId == entry.UserId;
        }
    }
}
