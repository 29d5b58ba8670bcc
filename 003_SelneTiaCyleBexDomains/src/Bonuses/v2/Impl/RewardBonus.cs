/*
 * Base wrapper for reward bonuses whose prize list can be patched after they arrive. The
 * constructor copies the incoming Prizes into a private list. TryUpdateVaultPrize then swaps a
 * vault prize whose Id matches the vault for a VaultPrize carrying the vault's value. Every other
 * member forwards to the wrapped bonus.
 */
namespace SelneTia.CyleBex.Domains.Bonuses.v2.Impl
{
    using System;
    using System.Collections.Generic;
    using DataContracts;

    internal abstract class RewardBonus<TBonus> : Bonus<TBonus>, IRewardBonus, IMutableRewardBonus where TBonus : IRewardBonus
    {
        public RewardBonus(TBonus bonus)
            : base(bonus)
        {
            // Going through the private setter builds this wrapper's own list, so replacing
            // entries leaves the wrapped bonus's Prizes untouched. A null Prizes makes the List
            // constructor throw.
            Prizes = _bonus.Prizes;
        }

        #region Implementation of IRewardBonus

        public IEnumerable<ICoinRewardPrizeValue> CollectedPrizes
        {
            get { return _bonus.CollectedPrizes; }
        }

        private IList<ICoinRewardPrizeValue> _prizes;
        public IEnumerable<ICoinRewardPrizeValue> Prizes
        {
            get { return _prizes; }
            private set { _prizes = new List<ICoinRewardPrizeValue>(value); }
        }

        public int RecurrenceInterval
        {
            get { return _bonus.RecurrenceInterval; }
        }

        public int? TimeLeft
        {
            get { return _bonus.TimeLeft; }
        }

        public DateTime ReceivedAt
        {
            get { return _bonus.ReceivedAt; }
        }

        public DateTime ExpirationDate
        {
            get { return _bonus.ExpirationDate; }
        }

        /// <summary>
        /// Only the first matching prize is replaced. With prizes [coin, vault 7, vault 7] and
        /// vault Id 7, index 1 gets the new value and true is returned, while index 2 keeps its old
        /// value.
        /// </summary>
        public bool TryUpdateVaultPrize(IVaultInstance vault)
        {
            for (var i = 0; i < _prizes.Count; i++)
            {
                var vaultReward = _prizes[i] as IVaultRewardPrizeValue;
                if (vaultReward != null && vaultReward.Id == vault.Id)
                {
                    _prizes[i] = new VaultPrize(vaultReward, vault.Value);
                    return true;
                }
            }
            return false;
        }

        #region Utility Class

        private class VaultPrize : IVaultRewardPrizeValue
        {
            public VaultPrize(IVaultRewardPrizeValue oldPrize, long newValue)
            {
                // This is stamped with the current UTC time rather than keeping the old prize's
                // ReceivedAt.
                ReceivedAt = DateTime.UtcNow;
                Value = newValue;
                Id = oldPrize.Id;
                IncrementPerMinuteMin = oldPrize.IncrementPerMinuteMin;
                MaxBalance = oldPrize.MaxBalance;
                MultipliedValue = oldPrize.MultipliedValue;
                Type = oldPrize.Type;
                ShowWinPopup = oldPrize.ShowWinPopup;
            }

            public int Id { get; private set; }
            public long IncrementPerMinuteMin { get; private set; }
            public long MaxBalance { get; private set; }
            public long MultipliedValue { get; private set; }
            public DateTime ReceivedAt { get; private set; }
            public RewardPrizeType Type { get; private set; }
            public bool ShowWinPopup { get; private set; }
            public long Value { get; private set; }
        }
        #endregion

        #endregion
    }
}
