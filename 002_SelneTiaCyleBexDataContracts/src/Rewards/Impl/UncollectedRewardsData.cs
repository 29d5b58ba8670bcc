/*
 * Parses an uncollected-rewards reply. ErrorableData reads its part first, then the
 * uncollected_rewards array is converted into UncollectedReward objects with no check that the key
 * exists.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Rewards.Impl
{
    internal class UncollectedRewardsData : ErrorableData, IUncollectedRewardsData
    {
        private const string UncollectedRewardsKey = "uncollected_rewards";

        public IEnumerable<IUncollectedReward> UncollectedRewards { get; private set; }

        public override void Read(IJSonObject input)
        {
            base.Read(input);

            UncollectedRewards = Json.ToArray<IUncollectedReward, DataContracts.Impl.UncollectedReward>(UncollectedRewardsKey, input);
        }
    }
}
