/*
 * Holds the id of one collected reward; Read takes the "id" key without a presence check, as a
 * 32-bit integer.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Rewards.Impl
{
    internal class RewardCollectedData : IRewardCollectedData, IJSonReadable
    {
        public int Id { get; private set; }

        public void Read(IJSonObject input)
        {
            Id = input["id"].Int32Value;
        }
    }
}
