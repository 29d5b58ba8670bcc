/*
 * Reads one leaderboard row: user id, rank, points, display name, image and an optional country
 * code. Id, rank and points accept either a plain key or the same key with a "user_" prefix, so
 * both payload shapes parse with one class.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Tournaments.Impl
{
    internal class TournamentLeaderboardEntry : ITournamentLeaderboardEntry, IJSonReadable
    {
        private const string UserIdKey = "id";
        private const string RankKey = "rank";
        private const string PointsKey = "points";
        private const string NameKey = "name";
        private const string ImageKey = "image";
        private const string CountryCodeKey = "country_code";
        private const string UserKeyPrefix = "user_";

        public string UserId { get; private set; }
        public int Rank { get; private set; }
        public int Points { get; private set; }
        public string Name { get; private set; }
        public string Image { get; private set; }
        public string CountryCode { get; private set; }

        public void Read(IJSonObject input)
        {
            // ParseUserStats picks "id" when it exists, and otherwise "user_id". The same applies
            // to rank and points.
            UserId = ParseUserStats(input, UserIdKey).StringValue;
            Rank = ParseUserStats(input, RankKey).Int32Value;
            Points = ParseUserStats(input, PointsKey).Int32Value;
            Name = input[NameKey].StringValue;
            Image = input[ImageKey].StringValue;
            // CountryCode is set only when the key exists and is not JSON null. Otherwise it stays
            // null on a new instance.
            if (input.Contains(CountryCodeKey) && !input[CountryCodeKey].IsNull)
            {
                CountryCode = input[CountryCodeKey].StringValue;
            }
        }

        /// <summary>
        /// Only the absence of the plain key triggers the prefix. If neither "rank" nor "user_rank"
        /// exists, the indexer is called with "user_rank" anyway.
        /// </summary>
        private IJSonObject ParseUserStats(IJSonObject input, string key)
        {
            if (!input.Contains(key))
            {
                key = UserKeyPrefix + key;
            }

            return input[key];
        }
    }
}
