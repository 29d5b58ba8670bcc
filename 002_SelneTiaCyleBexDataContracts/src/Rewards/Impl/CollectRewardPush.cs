/*
 * Reads a pushed collect-reward message: the rewarded array becomes uncollected rewards, and the
 * user object becomes a Player. Either key may be absent, and a missing key leaves its property
 * null.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Rewards.Impl
{
    internal class CollectRewardPush : ICollectRewardPush, IJSonReadable
    {
        private const string RewardedKey = "rewarded";
        private const string UserKey = "user";

        public IEnumerable<IUncollectedReward> Rewards { get; private set; }
        public IPlayer User { get; private set; }


        public void Read(IJSonObject input)
        {
            if (input.Contains(RewardedKey))
            {
                // The rewarded key is looked up inside input by Json.ToArray, which builds
                // UncollectedReward items exposed as IUncollectedReward.
                Rewards = Json.ToArray<IUncollectedReward, DataContracts.Impl.UncollectedReward>(RewardedKey, input);
            }

            if (input.Contains(UserKey))
            {
                User = Json.ToObject<DataContracts.Impl.Player>(input[UserKey]);
            }
        }
    }
}
