/*
 * One uncollected progression meter reward, read with every field required: no key is checked for
 * presence. The trigger and reward type strings are mapped to enums through TargetTriggerFactory
 * and RewardTypeResolver.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl {
    internal class ProgressionMeterReward : IProgressionMeterReward, IJSonReadable {
        const string ProgressionMeterIdKey = "progression_meter_id";
        const string UncollectedRewardIdKey = "uncollected_reward_id";
        const string AmountKey = "amount";
        const string TargetTriggerKey = "target_trigger";
        const string MeterIconKey = "meter_icon";
        const string RewardTypeKey = "reward_type";

        public long Amount { get; private set; }
        public int ProgressionMeterId { get; private set; }
        public int UncollectedRewardId { get; private set; }
        public TargetTrigger Trigger { get; private set; }
        public string MeterIcon { get; private set; }
        public RewardType RewardType { get; private set; }

        public virtual void Read(IJSonObject input) {
            ProgressionMeterId = input[ProgressionMeterIdKey].Int32Value;
            UncollectedRewardId = input[UncollectedRewardIdKey].Int32Value;
            Amount = input[AmountKey].Int64Value;
            MeterIcon = input[MeterIconKey].StringValue;
            // Unrecognised trigger strings become TargetTrigger.Unknown. Unlike ProgressionMeter,
            // there is no None default here.
            Trigger = TargetTriggerFactory.ToTrigger(input[TargetTriggerKey].StringValue);
            // RewardType is read from JSON here, whereas meters take it from their subclass.
            RewardType = RewardTypeResolver.ToType(input[RewardTypeKey].StringValue);
        }
    }
}
