/*
 * Reads a season and its player progress from JSON, including a previous season parsed recursively
 * by this same reader. Name and image can come from the top level or from a nested "season"
 * object. The nested object is read second, so its values win when both are present, and start and
 * end times come only from it, as epoch values. Scalar fields are read only when their keys exist
 * and otherwise keep their defaults. The three collections at the end are assigned through Json
 * helpers on every call, whatever keys the input has.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class Season : ISeason, IJSonReadable
    {
        /// <summary>
        /// Key of the nested object that holds name, image, start time and end time.
        /// </summary>
        private const string SeasonKey = "season";
        private const string NameKey = "name";
        private const string ImageKey = "image";
        private const string StartTimeKey = "start_time";
        private const string EndTimeKey = "end_time";
        private const string TimeLeftKey = "time_left";
        private const string SeasonInfoPopupSeenKey = "season_info_popup_seen";
        private const string PreviousSeasonInfoKey = "previous_season_info";
        private const string LightningCollectedKey = "lightning_collected";
        private const string BiggestWinKey = "biggest_win";
        private const string LightningRewardsCountKey = "lightning_rewards_count";
        private const string ObjectivesCompletedKey = "objectives_completed";
        private const string AutocollectedRewardsKey = "autocollected_rewards";
        private const string BadgesKey = "badges";
        private const string AssetsKey = "assets";
        private const string AssetNameKey = "asset_name";
        private const string LockedKey = "locked";
        private const string SpinLockedTimeKey = "spin_locked_time";
        private const string HeadStartConfigurationKey = "headstart_configuration";

        public string Name { get; private set; }
        public string Image { get; private set; }
        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }
        public TimeSpan TimeLeft { get; private set; }
        public bool SeasonInfoPopupSeen { get; private set; }
        public ISeason PreviousSeason { get; private set; }
        public int LightningCollected { get; private set; }
        public long BiggestWin { get; private set; }
        public int LightningRewardsCount { get; private set; }
        public int ObjectivesCompleted { get; private set; }

        public IEnumerable<IBadge> Badges { get; private set; }

        public IEnumerable<string> Assets { get; private set; }
        public string AssetName { get; private set; }
        public bool Locked { get; private set; }
        public TimeSpan SpinLockedTime { get; private set; }

        public IEnumerable<IReward> AutocollectedRewards { get; private set; }

        public IEnumerable<IHeadStartTierConfiguration> HeadStartConfiguration { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(NameKey))
            {
                Name = input[NameKey].StringValue;
            }
            if (input.Contains(ImageKey))
            {
                Image = input[ImageKey].StringValue;
            }

            // Read after the top-level name and image so its values overwrite them: a top-level
            // name "A" with season.name "B" ends as "B".
            if (input.Contains(SeasonKey))
            {
                var seasonInput = input[SeasonKey];
                if (seasonInput.Contains(NameKey))
                {
                    Name = seasonInput[NameKey].StringValue;
                }
                if (seasonInput.Contains(ImageKey))
                {
                    Image = seasonInput[ImageKey].StringValue;
                }
                if (seasonInput.Contains(StartTimeKey))
                {
                    // StartTime and EndTime keep DateTime's default when the nested object or
                    // these keys are absent.
                    StartTime = Json.ToDateTimeFromEpoch(seasonInput[StartTimeKey]);
                }
                if (seasonInput.Contains(EndTimeKey))
                {
                    EndTime = Json.ToDateTimeFromEpoch(seasonInput[EndTimeKey]);
                }
            }
            if (input.Contains(TimeLeftKey))
            {
                // time_left is whole seconds read as Int32, so 90 becomes a TimeSpan of 1 minute
                // 30 seconds.
                TimeLeft = TimeSpan.FromSeconds(input[TimeLeftKey].Int32Value);
            }
            if (input.Contains(SeasonInfoPopupSeenKey))
            {
                SeasonInfoPopupSeen = input[SeasonInfoPopupSeenKey].BooleanValue;
            }
            if (input.Contains(PreviousSeasonInfoKey))
            {
                // The previous season goes through this same Read, so it may carry its own
                // previous_season_info in turn.
                PreviousSeason = Json.ToObject<Season>(input[PreviousSeasonInfoKey]);
            }
            if (input.Contains(LightningCollectedKey))
            {
                LightningCollected = input[LightningCollectedKey].Int32Value;
            }
            if (input.Contains(BiggestWinKey))
            {
                BiggestWin = input[BiggestWinKey].Int64Value;
            }
            if (input.Contains(LightningRewardsCountKey))
            {
                LightningRewardsCount = input[LightningRewardsCountKey].Int32Value;
            }
            if (input.Contains(ObjectivesCompletedKey))
            {
                ObjectivesCompleted = input[ObjectivesCompletedKey].Int32Value;
            }

            if (input.Contains(AutocollectedRewardsKey))
            {
                var autocollectedRewards = new List<IReward>();
                foreach (var rewardInput in input[AutocollectedRewardsKey].ArrayItems)
                {
                    // Each entry goes through Reward.Create, which picks the reward subclass by
                    // type and never returns null, so no null check is needed here.
                    autocollectedRewards.Add(Reward.Create(rewardInput));
                }

                // When autocollected_rewards is absent, this property stays null rather than
                // becoming an empty list.
                AutocollectedRewards = autocollectedRewards;
            }

            if (input.Contains(AssetNameKey))
            {
                AssetName = input[AssetNameKey].StringValue;
            }

            if (input.Contains(LockedKey))
            {
                Locked = input[LockedKey].BooleanValue;
            }
            if (input.Contains(SpinLockedTimeKey))
            {
                // Unlike time_left, spin_locked_time is read as a double, so fractional seconds
                // survive: 2.5 gives 2.5 seconds.
                SpinLockedTime = TimeSpan.FromSeconds(input[SpinLockedTimeKey].DoubleValue);
            }
            // These helpers receive the key and the whole object, so looking up each key is left
            // to them rather than done here.
            Assets = Json.ToArrayPrimitive<IEnumerable<string>, string>(AssetsKey, input);
            Badges = Json.ToArray<IBadge, Badge>(BadgesKey, input);
            HeadStartConfiguration= Json.ToArray<IHeadStartTierConfiguration, HeadStartTierConfiguration>(HeadStartConfigurationKey, input);
        }
    }
}
