/*
 * Reads a level-up bonus notification. Timestamp, account id, level and reward are read directly,
 * while bets per line, the collected flag and the mode are optional. BetsPerLine is always
 * assigned, and becomes an empty list when its key is missing or does not hold an array.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class LevelUpBonusNotification : ILevelUpBonusNotification, IJSonReadable
    {
        private const string TimestampKey = "timestamp";
        private const string PlatformAccountIdKey = "platform_account_id";
        private const string LevelKey = "level";
        private const string RewardKey = "reward";
        private const string BetsPerLineKey = "bets_per_line";
        private const string IsCollectedKey = "collected";
        private const string ModeKey = "mode";

        public string Timestamp { get; private set; }
        public string PlatformAccountId { get; private set; }
        public int Level { get; private set; }
        public int Reward { get; private set; }
        public IEnumerable<IBetsPerLine> BetsPerLine { get; private set; }
        public bool IsCollected { get; private set; }
        public NotificationMode Mode { get; private set; }

        public void Read(IJSonObject input)
        {
            // These four keys are read without a Contains check, so the input must hold them.
            Timestamp = input[TimestampKey].StringValue;
            PlatformAccountId = input[PlatformAccountIdKey].StringValue;
            Level = input[LevelKey].Int32Value;
            Reward = input[RewardKey].Int32Value;
            var betsPerLineList = new List<IBetsPerLine>();
            if (input.Contains(BetsPerLineKey) && input[BetsPerLineKey].IsArray)
            {
                foreach (var jObject in input[BetsPerLineKey].ArrayItems)
                {
                    betsPerLineList.Add(Json.ToObject<BetsPerLine>(jObject));
                }
            }
            BetsPerLine = betsPerLineList;
            // Contains short-circuits, so a missing "collected" key gives false without indexing
            // the object.
            IsCollected = input.Contains((IsCollectedKey)) && input[IsCollectedKey].BooleanValue;
            if (input.Contains(ModeKey))
            {
                // Matching is exact: "toast" gives Toast, "popup" gives Popup, and any other
                // string, such as "banner", gives None. When "mode" is absent, Mode keeps the
                // enum's default value.
                Mode = input[ModeKey].StringValue == "toast"
                    ? NotificationMode.Toast
                    : input[ModeKey].StringValue == "popup"
                        ? NotificationMode.Popup
                        : NotificationMode.None;
            }
        }
    }
}
