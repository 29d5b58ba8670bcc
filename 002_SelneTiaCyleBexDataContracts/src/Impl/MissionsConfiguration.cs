/*
 * Reads mission and quest list endpoints and their refresh timeframes. list_url is required, while
 * the quest URL and both timeframes are optional and leave null and TimeSpan.Zero when absent.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class MissionsConfiguration : IMissionsConfiguration, IJSonReadable
    {
        private const string ListUrlKey = "list_url";
        private const string TimeframeKey = "get_missions_timeframe";
        private const string QuestListUrlKey = "quest_list_url";
        private const string QuestTimeframeKey = "get_quest_timeframe";

        public string ListUrl { get; private set; }

        public TimeSpan MissionsTimeframe { get; private set; }

        public string QuestListUrl { get; private set; }

        public TimeSpan QuestTimeframe { get; private set; }

        public void Read(IJSonObject input)
        {
            ListUrl = input[ListUrlKey].StringValue;

            if (input.Contains(TimeframeKey))
            {
                // The value counts minutes and is read as a 64-bit integer; for example, 90 gives
                // 01:30:00.
                MissionsTimeframe = TimeSpan.FromMinutes(input[TimeframeKey].Int64Value);
            }

            if (input.Contains(QuestListUrlKey))
            {
                QuestListUrl = input[QuestListUrlKey].StringValue;
            }

            if (input.Contains(QuestTimeframeKey))
            {
                // Uses the same minute unit as the missions timeframe; for example, 1440 gives one
                // day.
                QuestTimeframe = TimeSpan.FromMinutes(input[QuestTimeframeKey].Int64Value);
            }
        }
    }
}
