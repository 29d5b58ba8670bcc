/*
 * Defines how progression meters are read and the factories that choose among them.
 * ProgressionMeterFactory looks at reward_type and builds the matching subclass. That subclass
 * passes its RewardType to the base constructor, then reads the common fields through the base
 * Read. Status and target trigger strings are mapped to enums, and unrecognised strings become
 * Unknown. TargetTriggerFactory is also used by ProgressionMeterReward.
 */
using CodeTitans.JSon;
using System;

namespace SelneTia.CyleBex.DataContracts.Impl {

    internal abstract class ProgressionMeter : IProgressionMeter, IJSonReadable {
        private const string StatusKey = "status";
        private const string TargetTriggerKey = "target_trigger";
        private const string MeterIconKey = "meter_icon";
        private const string TargetValueKey = "target_value";
        private const string AccumulatedTargetValueKey = "accumulated_target_value";
        private const string TimeRemainingKey = "time_remaining";
        private const string ProgressionMeterIdKey = "id";
        private const string RewardAmountKey = "reward_amount";
        /// <summary>
        /// Public, and used by ProgressionMeterFactory to pick the subtype.
        /// </summary>
        public const string RewardTypeKey = "reward_type";

        public RewardType RewardType { get; private set; }
        public long AccumulatedCoins { get; private set; }
        public long AccumulatedTargetValue { get; private set; }
        public string MeterIcon { get; private set; }
        public ProgressionMeterStatus Status { get; private set; }
        public TargetTrigger TargetTrigger { get; private set; }
        public long TargetValue { get; private set; }
        public long TimeRemaining { get; private set; }
        public long Amount { get; private set; }
        public int Id { get; private set; }

        /// <summary>
        /// RewardType comes only from the subclass constructor. Read never takes it from
        /// reward_type.
        /// </summary>
        public ProgressionMeter(RewardType rewardType) {
            RewardType = rewardType;
        }

        public virtual void Read(IJSonObject input) {
            if (input.Contains(StatusKey))
                Status = ToStatus(input[StatusKey].StringValue);

            // Reset before reading, so a missing target_trigger gives None while a present but
            // unrecognised one gives Unknown.
            TargetTrigger = TargetTrigger.None;
            if (input.Contains(TargetTriggerKey))
                TargetTrigger = TargetTriggerFactory.ToTrigger(input[TargetTriggerKey].StringValue);
            if (input.Contains(MeterIconKey))
                MeterIcon = input[MeterIconKey].StringValue;
            if (input.Contains(AccumulatedTargetValueKey))
                AccumulatedTargetValue = input[AccumulatedTargetValueKey].Int64Value;
            if (input.Contains(TargetValueKey))
                TargetValue = input[TargetValueKey].Int64Value;
            if (input.Contains(TimeRemainingKey))
                TimeRemaining = input[TimeRemainingKey].Int64Value;
            // reward_amount lands in Amount, which CoinsProgressionMeter exposes as its Reward.
            if (input.Contains(RewardAmountKey))
                Amount = input[RewardAmountKey].Int64Value;
            if (input.Contains(ProgressionMeterIdKey))
                Id = input[ProgressionMeterIdKey].Int32Value;
        }

        /// <summary>
        /// Matching is exact. Null or any other string gives Unknown, whereas a missing status key
        /// leaves Status unchanged.
        /// </summary>
        private static ProgressionMeterStatus ToStatus(string statusString) {
            switch (statusString) {
                case "in_progress": return ProgressionMeterStatus.InProgress;
                case "completed": return ProgressionMeterStatus.Complete;
                default: return ProgressionMeterStatus.Unknown;
            }
        }
    }

    internal static class ProgressionMeterFactory {
        /// <summary>
        /// Returns null both when reward_type is absent and when it names an unsupported type. Only
        /// the unsupported case logs a warning, and only if a Warn handler is set, so callers must
        /// handle a null result.
        /// </summary>
        public static IProgressionMeter Create(IJSonObject json) {
            
            if (json.Contains(ProgressionMeter.RewardTypeKey)) {
                switch (json[ProgressionMeter.RewardTypeKey].StringValue) {
                case "coins":
                    return Json.ToObject<CoinsProgressionMeter>(json);
                case "allocated_item":
                    return Json.ToObject<AllocatedItemProgressionMeter>(json);
                default:
                    Logger.Warn?.Invoke("ProgressionMeterFactory", $"Unknown reward type {json[ProgressionMeter.RewardTypeKey].StringValue}");
                    break;
                }
            }
            return null;
        }
    }

    internal static class TargetTriggerFactory {
        public static TargetTrigger ToTrigger(string triggerString) {
            // Starts at Unknown, so any string not listed, including null, falls through the
            // switch and keeps that value.
            TargetTrigger trigger = TargetTrigger.Unknown;
            switch (triggerString) {
                case "coins_won":
                    trigger = TargetTrigger.CoinsWon;
                    break;
                case "coins_spent":
                    trigger = TargetTrigger.CoinsSpent;
                    break;
                case "spins_count":
                    trigger = TargetTrigger.SpinsCount;
                    break;
            }

            return trigger;
        }
    }
}
