/*
 * Reads league endpoints and refresh intervals from JSON. Every key is optional, so missing URLs
 * stay null and missing intervals stay TimeSpan.Zero.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    public class LeaguesSettings : ILeaguesSettings
    {
        private const string LeaguesUrlKey = "leagues_url";
        private const string LeaderboardUrlKey = "leaderboard_url";
        private const string ParticipantStatusUrlKey = "participant_status_url";
        private const string UpdateIntervalLobbyKey = "update_interval_lobby";
        private const string UpdateIntervalGameKey = "update_interval_game";

        public string LeaguesUrl { get; private set; }

        public string LeaderboardUrl { get; private set; }

        public string ParticipantStatusUrl { get; private set; }

        public TimeSpan UpdateIntervalLobby { get; private set; }

        public TimeSpan UpdateIntervalGame { get; private set; }

        public void Read(IJSonObject input)
        {
            // URLs are copied as strings, with no format check.
            if (input.Contains(LeaguesUrlKey))
            {
                LeaguesUrl = input[LeaguesUrlKey].StringValue;
            }

            if (input.Contains(LeaderboardUrlKey))
            {
                LeaderboardUrl = input[LeaderboardUrlKey].StringValue;
            }

            if (input.Contains(ParticipantStatusUrlKey))
            {
                ParticipantStatusUrl = input[ParticipantStatusUrlKey].StringValue;
            }

            if (input.Contains(UpdateIntervalLobbyKey))
            {
                // The value is in whole seconds; for example, 30 gives 00:00:30 and 300 gives five
                // minutes.
                UpdateIntervalLobby = TimeSpan.FromSeconds(input[UpdateIntervalLobbyKey].Int32Value);
            }

            if (input.Contains(UpdateIntervalGameKey))
            {
                // Uses the same seconds conversion as the lobby interval. The two refresh rates
                // are independent, so a zero in one does not affect the other.
                UpdateIntervalGame = TimeSpan.FromSeconds(input[UpdateIntervalGameKey].Int32Value);
            }
        }
    }
}
