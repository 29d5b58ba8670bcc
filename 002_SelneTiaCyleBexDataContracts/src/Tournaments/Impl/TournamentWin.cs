/*
 * Reads one tournament win from JSON. It holds the win's id, template and instance details, prize
 * tier, and the user's rank, points and value. It also holds an optional platform account id and
 * the leaderboard that came with the win. Only the id and the platform account id have presence
 * checks; the other keys are read directly.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Tournaments.Impl
{
    internal class TournamentWin : ITournamentWin, IJSonReadable
    {
        private const string TournamentWinIdKey = "tournament_win_id";
        private const string IdKey = "id";
        private const string TemplateIdKey = "template_id";
        private const string TemplateNameKey = "template_name";
        private const string InstanceIdKey = "instance_id";
        private const string PrizeTierNameKey = "prize_tier_name";

        private const string RankKey = "rank";
        private const string PointsKey = "points";
        private const string ValueKey = "value";

        private const string PlatformAccountIdKey = "platform_account_id";
        private const string UserWinLeaderboardKey = "user_win_leaderboard";

        public int TournamentWinId { get; private set; }
        public int TemplateId { get; private set; }
        public string TemplateName { get; private set; }
        /// <summary>
        /// InstanceId is an integer here, whereas Mission reads its instance_id as a string.
        /// </summary>
        public int InstanceId { get; private set; }
        public string PrizeTierName { get; private set; }
        public int Rank { get; private set; }
        public int Points { get; private set; }
        public float Value { get; private set; }
        public string PlatformAccountId { get; private set; }

        public IEnumerable<ITournamentLeaderboardEntry> UserWinLeaderboard { get; private set; }

        public void Read(IJSonObject input)
        {
            // tournament_win_id takes precedence over id, so {"tournament_win_id":7,"id":3} yields
            // 7. If both keys are missing, TournamentWinId keeps its current value, 0 on a new
            // object.
            if (input.Contains(TournamentWinIdKey))
            {
                TournamentWinId = input[TournamentWinIdKey].Int32Value;
            }
            else if (input.Contains(IdKey))
            {
                TournamentWinId = input[IdKey].Int32Value;
            }

            TemplateId = input[TemplateIdKey].Int32Value;
            TemplateName = input[TemplateNameKey].StringValue;
            InstanceId = input[InstanceIdKey].Int32Value;
            PrizeTierName = input[PrizeTierNameKey].StringValue;

            // stats for user.
            Rank = input[RankKey].Int32Value;
            Points = input[PointsKey].Int32Value;
            // Value is read as a single-precision float, while Rank and Points are integers.
            Value = input[ValueKey].SingleValue;

            // platform id.
            if (input.Contains(PlatformAccountIdKey))
            {
                PlatformAccountId = input[PlatformAccountIdKey].StringValue;
            }

            // leaderboard.
            UserWinLeaderboard = Json.ToArray<ITournamentLeaderboardEntry, TournamentLeaderboardEntry>(UserWinLeaderboardKey, input);
        }
    }
}
