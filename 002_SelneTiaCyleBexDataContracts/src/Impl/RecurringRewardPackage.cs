/*
 * Reads a recurring reward package: its id, an expiration period with a day or month unit, and a
 * list of rewards each built by RecurringReward.Create.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class RecurringRewardPackage : IRecurringRewardPackage, IJSonReadable
    {
        private const string RecurringRewardIdKey = "recurring_reward_id";
        private const string ExpirationTypeKey = "expiration_type";
        private const string ExpirationPeriodKey = "expiration_period";
        private const string RecurringRewardsKey = "recurring_rewards";

        public int RecurringRewardId { get; private set; }
        public IEnumerable<IRecurringReward> RecurringRewards { get; private set; }

        public TimeUnit ExpirationType { get; private set; }
        public int ExpirationPeriod { get; private set; }

        public void Read(IJSonObject input)
        {
            // The id, expiration_period and expiration_type keys are read without Contains checks,
            // unlike recurring_rewards.
            RecurringRewardId = input[RecurringRewardIdKey].Int32Value;
            ExpirationPeriod = input[ExpirationPeriodKey].Int32Value;

            // Only "days" and "months" are recognised; any other text leaves ExpirationType as it
            // was, which on a new instance is the enum default.
            switch (input[ExpirationTypeKey].StringValue)
            {
                case "days":
                    ExpirationType = TimeUnit.Days;
                    break;
                case "months":
                    ExpirationType = TimeUnit.Months;
                    break;
                default:
                    break;
            }

            // RecurringRewards is never null after Read; it is empty when the key is absent or not
            // an array.
            var rewards = new List<IRecurringReward>();

            if (input.Contains(RecurringRewardsKey) && input[RecurringRewardsKey].IsArray)
            {
                foreach (var r in input[RecurringRewardsKey].ArrayItems)
                {
                    rewards.Add(RecurringReward.Create(r));
                }
            }

            RecurringRewards = rewards;
        }
    }
}
