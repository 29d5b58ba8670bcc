/*
 * Parses a collect-rewards reply. After the base ErrorableData read, each collected_rewards entry
 * becomes a RewardCollectedData, and the user object becomes a Player.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Rewards.Impl
{
    internal class RewardsCollectedData : ErrorableData, IRewardsCollectedData
    {
        public IEnumerable<IRewardCollectedData> CollectedRewards { get; private set; }
        public IPlayer User { get; private set; }

        public override void Read(IJSonObject input)
        {
            base.Read(input);

            // A missing or non-array collected_rewards leaves CollectedRewards null on a fresh
            // object, whereas "user" below is read with no presence check.
            if (input.Contains("collected_rewards") && input["collected_rewards"].IsArray)
            {
                var ret = new List<IRewardCollectedData>();
                foreach (IJSonObject obj in input["collected_rewards"].ArrayItems)
                {
                    RewardCollectedData element = Json.ToObject<RewardCollectedData>(obj);
                    ret.Add(element);
                }
                CollectedRewards = ret;
            }
            User = Json.ToObject<Player>(input["user"]);
        }
    }
}
