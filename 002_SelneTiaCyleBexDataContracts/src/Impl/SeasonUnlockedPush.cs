/*
 * Reads a push message about a season unlock from JSON.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    public class SeasonUnlockedPush : ISeasonUnlockedPush
    {
        private const string TimestampKey = "timestamp";
        private const string PlatformAccountIdKey = "platform_account_id";
        private const string UnlockedSeasonIdKey = "unlocked_season_id";
        private const string ActiveSeasonIdKey = "active_season_id";

        public DateTime Timestamp { get; private set; }

        public string PlatformAccountId { get; private set; }

        public int UnlockedSeasonId { get; private set; }

        public int ActiveSeasonId { get; private set; }

        public void Read(IJSonObject input)
        {
            // timestamp, platform_account_id and unlocked_season_id are read without Contains
            // checks, so each is expected in every message.
            Timestamp = Json.ToDateTime(input[TimestampKey]);
            PlatformAccountId = input[PlatformAccountIdKey].StringValue;
            UnlockedSeasonId = input[UnlockedSeasonIdKey].Int32Value;
            // active_season_id may be JSON null, and in that case ActiveSeasonId stays 0.
            if (!input[ActiveSeasonIdKey].IsNull)
            {
                ActiveSeasonId = input[ActiveSeasonIdKey].Int32Value;
            }
        }
    }
}
