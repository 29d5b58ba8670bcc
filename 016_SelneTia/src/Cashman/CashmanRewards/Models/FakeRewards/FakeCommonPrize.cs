/*
 * Builds a coin prize with fixed values, such as when a collect is faked. The constructor works
 * out the multiplied value at once: a value of 100 with a multiplier of 3 stores 300.
 */
using System;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Cashman.CashmanRewards.Models.FakeRewards
{
    internal class FakeCommonPrize : ICoinRewardPrizeValue
    {
        internal FakeCommonPrize(int value, int multiplier)
        {
            Value = value;
            MultipliedValue = value * multiplier;
            Type = RewardPrizeType.Coins;
        }

        public long Value { get; set; }
        public long MultipliedValue { get; private set; }
        public RewardPrizeType Type { get; private set; }
        public bool ShowWinPopup { get; private set; }
    }
}
