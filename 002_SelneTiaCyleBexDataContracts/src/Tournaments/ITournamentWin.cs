using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts.Tournaments
{
    /// <summary>
    /// A tournament prize waiting to be collected by the player.
    /// </summary>
    public interface ITournamentWin
    {
        /// <summary>
        /// Unique win ID for server requests.
        /// </summary>
        int TournamentWinId { get; }

        /// <summary>
        /// Animation ID. Win comes from this exact animation.
        /// </summary>
        int TemplateId { get; }

        /// <summary>
        /// Name of the tournament.
        /// </summary>
        string TemplateName { get; }

        /// <summary>
        /// Id of the tournament instance this win belongs to.
        /// </summary>
        int InstanceId { get; }

        /// <summary>
        /// Name of the participation group that the player belongs to.
        /// </summary>
        string PrizeTierName { get; }

        /// <summary>
        /// User rank for this instance.
        /// </summary>
        int Rank { get; }

        /// <summary>
        /// User points for this instance.
        /// </summary>
        int Points { get; }

        /// <summary>
        /// Fixed value won by player.
        /// </summary>
        float Value { get; }

        /// <summary>
        /// Platform account ID of the player.
        /// </summary>
        string PlatformAccountId { get; }

        /// <summary>
        /// Top players in user´s win PrizeTier.
        /// </summary>
        IEnumerable<ITournamentLeaderboardEntry> UserWinLeaderboard { get; }
    }
}
