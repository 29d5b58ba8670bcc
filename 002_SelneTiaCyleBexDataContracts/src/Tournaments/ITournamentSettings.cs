using System;

namespace SelneTia.CyleBex.DataContracts.Tournaments
{
    /// <summary>
    /// Client settings for enabling tournaments and how often to poll for updates.
    /// </summary>
    public interface ITournamentSettings
    {
        /// <summary>
        /// A flag for enabling (true) and disabling (false) tournaments.
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// The URL we use to make requests to the tournaments updates endpoint.
        /// </summary>
        string TournamentUpdatesUrl { get; }

        /// <summary>
        /// The URL we use to request the Win Collection with tournaments.
        /// </summary>
        string TournamentWinCollectUrl { get; }

        /// <summary>
        /// A flag for forcing tournaments test mode by ignoring the IsTournamentTest value.
        /// </summary>
        bool TestMode { get; }

        /// <summary>
        /// The time that must elapse between calls for requesting a tournament update while in the Lobby.
        /// </summary>
        TimeSpan UpdateIntervalLobby { get; }

        /// <summary>
        /// The time that must elapse between calls for requesting a tournament update while in the Game.
        /// </summary>
        TimeSpan UpdateIntervalGame { get; }
    }

}
