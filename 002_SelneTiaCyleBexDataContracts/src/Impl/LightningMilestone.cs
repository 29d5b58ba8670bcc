/*
 * Reads a milestone amount and its rewards, each built by Reward.Create in array order. Both keys
 * are read without a Contains check, so the input must carry "amount" and a "rewards" array.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class LightningMilestone : ILightningMilestone
    {
        public int Amount { get; private set; }
        public IEnumerable<IReward> Rewards { get; private set; }

        public void Read(IJSonObject input)
        {
            Amount = input["amount"].Int32Value;

            var items = new List<IReward>();

            foreach (var item in input["rewards"].ArrayItems)
            {
                items.Add(Reward.Create(item));
            }

            Rewards = items;
        }
    }
}
