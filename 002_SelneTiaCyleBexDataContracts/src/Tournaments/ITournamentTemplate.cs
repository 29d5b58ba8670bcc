using System;

namespace SelneTia.CyleBex.DataContracts.Tournaments
{
    /// <summary>
    /// Fixed definition shared by every round of one tournament.
    /// </summary>
    public interface ITournamentTemplate
    {
        /// <summary>
        /// The ID of the template from the login endpoint.
        /// </summary>
        int TemplateId { get; }

        /// <summary>
        /// Human readable tournament name.
        /// </summary>
        string TournamentName { get; }

        /// <summary>
        /// How long a single tournament instance lasts.
        /// </summary>
        TimeSpan RunTime { get; }

        /// <summary>
        /// The delay between the end of two tournaments. Used as the gaps between two tournament.
        /// New tournament is started upon return of tournaments update after the tournament's delay time.
        /// </summary>
        TimeSpan RunDelay { get; }

        /// <summary>
        /// The tournament prize grouping mode.
        /// </summary>
        GroupingModeType GroupingMode { get; }

        /// <summary>
        /// The tournament contribution type.
        /// </summary>
        ContributionType Contribution { get; }
    }

    /// <summary>
    /// Determines how the tournament prizes are split between the rankers of the tournaments.
    /// </summary>
    public enum GroupingModeType
    {
        /// <summary>
        /// Prizes are split ignoring the bet amounts of the players.
        /// </summary>
        ByTier,
        
        /// <summary>
        /// Prizes are split taking into account the bet amounts.
        /// </summary>
        ByBet
    }

    /// <summary>
    /// Determines how the tournaments count the points.
    /// </summary>
    public enum ContributionType
    {
        /// <summary>
        /// Points are being added relative to the bet amount. 1 point for every bet unit.
        /// </summary>
        ByBet,
        
        /// <summary>
        /// Points are being added 1-to-1 according to the amount of coins won on the spin.
        /// </summary>
        ByWin
    }
}
