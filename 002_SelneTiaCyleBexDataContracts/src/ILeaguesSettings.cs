/*
 * Leagues settings: three endpoint URL strings and two TimeSpan update intervals, one for the
 * lobby and one for in-game.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ILeaguesSettings
    {
        string LeaguesUrl { get; }

        string LeaderboardUrl { get; }

        string ParticipantStatusUrl { get; }

        TimeSpan UpdateIntervalLobby { get; }

        TimeSpan UpdateIntervalGame { get; }
    }
}
