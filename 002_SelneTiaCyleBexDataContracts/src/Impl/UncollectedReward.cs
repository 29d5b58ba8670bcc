/*
 * Reads one uncollected reward entry: its optional id, source, linked id, reward item and
 * collected flag.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class UncollectedReward : IUncollectedReward, IJSonReadable
    {
        /// <summary>
        /// Nullable so that an absent id stays null rather than reading as 0.
        /// </summary>
        public int? UncollectedRewardId { get; private set; }
        public RewardSourceType Source { get; private set; }
        public string LinkedId { get; private set; }
        public IReward Item { get; private set; }
        public bool Collected { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains("uncollected_reward_id"))
            {
                UncollectedRewardId = input["uncollected_reward_id"].Int32Value;
            }
            if (input.Contains("source"))
            {
                Source = RewardSourceFactory.CreateFrom(input["source"].StringValue);
            }
            if (input.Contains("linked_id"))
            {
                LinkedId = input["linked_id"].StringValue;
            }
            if (input.Contains("item"))
            {
                // The item is built through Reward.Create, so its concrete subclass follows its
                // type string.
                Item = Reward.Create(input["item"]);
            }
            // Defaults to false when the collected key is missing.
            Collected = input.Contains("collected") && input["collected"].BooleanValue;
        }
    }
}
