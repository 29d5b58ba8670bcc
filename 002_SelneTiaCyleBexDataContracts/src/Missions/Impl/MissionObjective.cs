/*
 * Reads one mission objective from JSON: its identity and text, a status, a type and a difficulty
 * mapped from fixed strings to enums, and four optional lists. Targets and limits are built per
 * element with Json.ToObject. Conditions go through RequirementsFactory.Create with null results
 * dropped, and rewards go through Reward.Create with every result kept. Each field is set only
 * when its key is present, and each list only when its value is an array, so absent parts stay
 * null or at the enum default.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Missions.Impl
{
    internal class MissionObjective : IMissionObjective, IJSonReadable
    {
        private const string InstanceIdKey = "instance_id";
        private const string StatusKey =  "status";
        private const string TargetsKey = "targets";
        private const string LimitsKey = "limits";
        private const string ConditionsKey = "conditions";
        private const string RewardsKey = "rewards";
        private const string NameKey = "name";
        private const string DescriptionKey = "description";
        private const string TypeKey = "type";
        private const string DifficultyKey = "difficulty";

        public string InstanceId { get; private set; }
        public MissionObjectiveStatusType Status { get; private set; }
        public ICollection<IMissionObjectiveTarget> Targets { get; private set; }
        public ICollection<IMissionObjectiveLimit> Limits { get; private set; }
        public ICollection<IRequirement> Conditions { get; private set; }
        public ICollection<IReward> Rewards { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public MissionObjectiveType Type { get; private set; }
        public MissionObjectiveDifficulty Difficulty { get; private set; }
        
        public void Read(IJSonObject input)
        {
            if (input.Contains(InstanceIdKey))
                InstanceId = input[InstanceIdKey].StringValue;
            if (input.Contains(StatusKey))
            {
                // Strings are compared exactly and case-sensitively. An unknown string such as
                // "failed" matches none of the three and leaves Status at its prior value, which
                // is the enum's default on a new instance.
                string status = input[StatusKey].StringValue;
                if (status == "not_started")
                    Status = MissionObjectiveStatusType.NotStarted;
                if (status == "in_progress")
                    Status = MissionObjectiveStatusType.InProgress;
                if (status == "completed")
                    Status = MissionObjectiveStatusType.Completed;
            }
            // A present but non-array value is treated like a missing key. When the key is valid,
            // a fresh list replaces any earlier one, and elements keep their array order.
            if (input.Contains(TargetsKey) && input[TargetsKey].IsArray)
            {
                this.Targets = new List<IMissionObjectiveTarget>();
                foreach (IJSonObject target in input[TargetsKey].ArrayItems)
                    this.Targets.Add(Json.ToObject<MissionObjectiveTarget>(target));
            }
            if (input.Contains(LimitsKey) && input[LimitsKey].IsArray)
            {
                this.Limits = new List<IMissionObjectiveLimit>();
                foreach (IJSonObject limit in input[LimitsKey].ArrayItems)
                    this.Limits.Add(Json.ToObject<MissionObjectiveLimit>(limit));
            }
            if (input.Contains(ConditionsKey) && input[ConditionsKey].IsArray)
            {
                this.Conditions = new List<IRequirement>();
                foreach (IJSonObject condition in input[ConditionsKey].ArrayItems)
                {
                    // When the factory returns null the entry is left out, so Conditions can be
                    // shorter than the JSON array.
                    IRequirement requirement = RequirementsFactory.Create(condition);
                    if (requirement != null)
                        this.Conditions.Add(requirement);
                }
            }
            if (input.Contains(RewardsKey) && input[RewardsKey].IsArray)
            {
                this.Rewards = new List<IReward>();
                // Results of Reward.Create are added without a null check, so Rewards always has
                // one entry per array element.
                foreach (IJSonObject reward in input[RewardsKey].ArrayItems)
                    this.Rewards.Add(Reward.Create(reward));
            }
            // Name and Description are copied as given, with no default applied when absent.
            if (input.Contains(NameKey))
                Name = input[NameKey].StringValue;
            if (input.Contains(DescriptionKey))
                Description = input[DescriptionKey].StringValue;
            if (input.Contains(TypeKey))
            {
                // Each string maps to the member spelled with the same words in Pascal case; for
                // example, "win_amount_in_turbo_bonus" becomes WinAmountInTurboBonus. The checks
                // are separate ifs rather than else-ifs, so every comparison runs, but at most one
                // can match because the strings all differ. An unlisted string leaves Type at its
                // prior value.
                string type = input[TypeKey].StringValue;
                if (type == "bet_amount")
                    Type = MissionObjectiveType.BetAmount;
                if (type == "win_amount")
                    Type = MissionObjectiveType.WinAmount;
                if (type == "total_spins")
                    Type = MissionObjectiveType.TotalSpins;
                if (type == "total_jackpots")
                    Type = MissionObjectiveType.TotalJackpots;
                if (type == "bonus_collection")
                    Type = MissionObjectiveType.BonusCollection;
                if (type == "consecutive_wins")
                    Type = MissionObjectiveType.ConsecutiveWins;
                if (type == "big_win_amount")
                    Type = MissionObjectiveType.BigWinAmount;
                if (type == "total_big_wins")
                    Type = MissionObjectiveType.TotalBigWins;
                if (type == "total_symbols")
                    Type = MissionObjectiveType.TotalSymbols;
                if (type == "total_winning_symbols")
                    Type = MissionObjectiveType.TotalWinningSymbols;
                if (type == "symbol_win_amount")
                    Type = MissionObjectiveType.SymbolWinAmount;
                if (type == "coins_bought")
                    Type = MissionObjectiveType.CoinsBought;
                if (type == "collect_daily_reward_bonus")
                    Type = MissionObjectiveType.CollectDailyRewardBonus;
                if (type == "collect_instant_bonus")
                    Type = MissionObjectiveType.CollectInstantBonus;
                if (type == "collect_turbo_bonus")
                    Type = MissionObjectiveType.CollectTurboBonus;
                if (type == "ingame_action")
                    Type = MissionObjectiveType.IngameAction;
                if (type == "level_up_x_times")
                    Type = MissionObjectiveType.LevelUpXTimes;
                if (type == "mystery_gift_win_amount")
                    Type = MissionObjectiveType.MysteryGiftWinAmount;
                if (type == "payment_count")
                    Type = MissionObjectiveType.PaymentCount;
                if (type == "reach_level")
                    Type = MissionObjectiveType.ReachLevel;
                if (type == "total_mystery_gift_wins")
                    Type = MissionObjectiveType.TotalMysteryGiftWins;
                if (type == "win_amount_in_daily_reward_bonus")
                    Type = MissionObjectiveType.WinAmountInDailyRewardBonus;
                if (type == "win_amount_in_turbo_bonus")
                    Type = MissionObjectiveType.WinAmountInTurboBonus;
                if (type == "win_amount_in_instant_bonus")
                    Type = MissionObjectiveType.WinAmountInInstantBonus;
                if (type == "xp_amount")
                    Type = MissionObjectiveType.XpAmount;
            }
            if (input.Contains(DifficultyKey))
            {
                // Only easy, medium and hard are recognised. Any other text keeps the previous
                // Difficulty.
                string difficulty = input[DifficultyKey].StringValue;
                if (difficulty == "easy")
                    Difficulty = MissionObjectiveDifficulty.Easy;
                if (difficulty == "medium")
                    Difficulty = MissionObjectiveDifficulty.Medium;
                if (difficulty == "hard")
                    Difficulty = MissionObjectiveDifficulty.Hard;
            }
        }
    }
}
