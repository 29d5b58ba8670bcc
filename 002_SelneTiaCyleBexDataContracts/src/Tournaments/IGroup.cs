using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts.Tournaments
{
    /// <summary>
    /// One tournament group, with the pot, threshold, leaderboard and payout data for the player.
    /// </summary>
    public interface IGroup
    {
        // General data
        int GroupNumber { get; }
        long PotAmount { get; }
        /// <summary>
        /// PlayersAboveThreshold counts players whose points reach this threshold.
        /// </summary>
        long ParticipationPointsThreshold { get; }
        int PayoutStructureId { get; }

        // Global Leaderboard information
        int PlayersCount { get; }
        /// <summary>
        /// This can be lower than PlayersCount.
        /// </summary>
        int PlayersAboveThreshold { get; }

        // User specific Leaderboard information
        int UserRank { get; }
        /// <summary>
        /// Points are int here, while the pot and threshold are long.
        /// </summary>
        int UserPoints { get; }

        // Leaderboard lists for the UI
        IEnumerable<ITournamentLeaderboardEntry> TopLeaderboard { get; }
        /// <summary>
        /// Entries near the user's rank, separate from the top list.
        /// </summary>
        IEnumerable<ITournamentLeaderboardEntry> UserLeaderboard { get; }

        // Payout tiers information
        IEnumerable<IPayoutTier> PayoutTiers { get; }
    }
}
