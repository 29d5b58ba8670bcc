/*
 * Reads a count paired with the rewards tied to it, building each reward with Reward.Create.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Missions.Impl
{
    internal class ObjectiveCountReward
        : IObjectiveCountReward, IJSonReadable
    {
        private const string CountKey = "count";
        private const string RewardsKey = "rewards";

        public int Count { get; private set; }
        public IEnumerable<IReward> Rewards { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(CountKey))
                Count = input[CountKey].Int32Value;
            // Rewards stays null without an array, and an empty array gives an empty list. Count
            // stays 0 on a new instance when its key is missing.
            if (input.Contains(RewardsKey) && input[RewardsKey].IsArray)
            {
                List<IReward> rewards = new List<IReward>();
                foreach (IJSonObject reward in input[RewardsKey].ArrayItems)
                    rewards.Add(Reward.Create(reward));
                Rewards = rewards;
            }
        }
    }
}
