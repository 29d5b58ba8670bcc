/*
 * Reads the rewarded array into uncollected rewards through Json.ToArray; unlike
 * CollectRewardPush, it does not check that the key exists and reads no user.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Rewards.Impl
{
    internal class RewardsData : IRewardsData, IJSonReadable
    {
        private const string RewardedKey = "rewarded";

        public IEnumerable<IUncollectedReward> Rewarded { get; private set; }

        public void Read(IJSonObject input)
        {
            Rewarded = Json.ToArray<IUncollectedReward, DataContracts.Impl.UncollectedReward>(RewardedKey, input);
        }
    }
}
