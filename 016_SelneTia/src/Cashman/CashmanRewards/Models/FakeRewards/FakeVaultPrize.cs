/*
 * Builds a vault prize with fixed values, such as when a collect is faked. Apart from the value
 * and its multiplied result, every field is set to a constant. The one exception is the received
 * time, which is the moment of construction.
 */
using System;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Cashman.CashmanRewards.Models.FakeRewards
{
    internal class FakeVaultPrize : IVaultRewardPrizeValue
    {
        internal FakeVaultPrize(int value, int multiplier)
        {
            Value = value;
            // The product is computed when the object is built; changing Value later through its
            // public setter does not update it.
            MultipliedValue = value * multiplier;
            Type = RewardPrizeType.Vault;
            Id = 0;
            IncrementPerMinuteMin = 1000L;
            MaxBalance = 20000000000L;
            // UTC is used for the received time, so it does not depend on the device's time zone.
            ReceivedAt = DateTime.UtcNow;
        }

        public long Value { get; set; }
        public long MultipliedValue { get; private set; }
        public RewardPrizeType Type { get; private set; }
        public bool ShowWinPopup { get; private set; }

        public int Id { get; private set; }
        public long IncrementPerMinuteMin { get; private set; }
        public long MaxBalance { get; private set; }
        public DateTime ReceivedAt { get; set; }
    }
}
