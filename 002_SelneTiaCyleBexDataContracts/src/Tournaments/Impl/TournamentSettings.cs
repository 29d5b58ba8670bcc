/*
 * Reads tournament feature settings. The enabled flag, test mode and the two endpoint URLs are
 * required keys read directly. The lobby and game update intervals are optional and given in whole
 * seconds, and a missing interval stays TimeSpan.Zero.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Tournaments.Impl
{
    internal class TournamentSettings : ITournamentSettings, IJSonReadable
    {
        private const string EnabledKey = "enabled";
        private const string TestModeKey = "test_mode";
        private const string TournamentUpdatesUrlKey = "tournament_updates_url";
        private const string TournamentWinCollectUrlKey = "tournament_win_collect_url";
        private const string UpdateIntervalLobbyKey = "update_interval_lobby";
        /// <summary>
        /// Despite the constant's name, it holds the update_interval_game key that fills
        /// UpdateIntervalGame.
        /// </summary>
        private const string UpdateInternalGame = "update_interval_game";

        public bool Enabled { get; private set; }
        public bool TestMode { get; private set; }
        public string TournamentUpdatesUrl { get; private set; }
        public string TournamentWinCollectUrl { get; private set; }
        public TimeSpan UpdateIntervalLobby { get; private set; }
        public TimeSpan UpdateIntervalGame { get; private set; }

        public void Read(IJSonObject input)
        {
            // These four keys are read without Contains checks, unlike the two intervals below.
            Enabled = input[EnabledKey].BooleanValue;
            TestMode = input[TestModeKey].BooleanValue;
            TournamentUpdatesUrl = input[TournamentUpdatesUrlKey].StringValue;
            TournamentWinCollectUrl = input[TournamentWinCollectUrlKey].StringValue;

            if (input.Contains(UpdateIntervalLobbyKey))
            {
                // The seconds value is read as Int32, so 30 gives an interval of 00:00:30.
                UpdateIntervalLobby = TimeSpan.FromSeconds(input[UpdateIntervalLobbyKey].Int32Value);
            }

            if (input.Contains(UpdateInternalGame))
            {
                // As with the lobby interval, an absent key leaves the previous value,
                // TimeSpan.Zero on a new object.
                UpdateIntervalGame = TimeSpan.FromSeconds(input[UpdateInternalGame].Int32Value);
            }
        }
    }
}
