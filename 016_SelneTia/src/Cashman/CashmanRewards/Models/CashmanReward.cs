using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domain.Bonuses;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Cashman.CashmanRewards.Models
{
    public class CashmanReward<TBonus> where TBonus : class, IRewardBonus, IBaseScheduledBonus, IBaseBonus
    {
        private readonly IBonusStoreReader _bonusStoreReader;
        /// <summary>
        /// Collect call supplied by the owner; its promise is what CollectBonus returns, including
        /// in the fake case.
        /// </summary>
        private readonly Func<IPromise<IBonusesCollectedData>> _collectAction;
        private TBonus _fakeBonus;
        private TBonus _fakeBonusResult;
        private readonly MutableBindableProperty<TBonus> _bonus;
        public bool isEnabled = true;

        public CashmanReward(IBonusStoreReader bonusStoreReader, Func<IPromise<IBonusesCollectedData>> collectAction)
        {
            _collectAction = collectAction;
            _bonusStoreReader = bonusStoreReader;
            bonusStoreReader.BonusDataUpdated += OnBonusUpdated;
            _bonus = new MutableBindableProperty<TBonus>();
            OnBonusUpdated(null, null);
        }

        private void OnBonusUpdated(object sender, EventArgs e)
        {
            if (_fakeBonus == null)
                _bonus.Value = _bonusStoreReader.GetBonusWithType<TBonus>();
        }

        public BindableProperty<TBonus> Bonus
        {
            get { return _bonus; }
        }

        private IPromise<IBonusesCollectedData> CollectFakeBonus()
        {
            _fakeBonusResult = _fakeBonus;
            _fakeBonus = null;
            var promise = new Promise<IBonusesCollectedData>();
            // The promise is resolved with null, but CollectBonus drops it and returns the real
            // collect promise.
            promise.Dispatch(null);
            OnBonusUpdated(null, null);
            return promise;
        }

        public IPromise<IBonusesCollectedData> CollectBonus()
        {
            _fakeBonusResult = null;
            if (_fakeBonus != null)
                CollectFakeBonus();
            // Runs in both cases, so a fake collection also triggers the real collect action.
            return _collectAction();
        }


        public long LastCoinReward
        {
            get { return _fakeBonusResult != null ? _fakeBonusResult.AccumulatedCoinPrize() : Bonus.Value.AccumulatedCoinPrize(); }
        }

        public bool LastWinWasVault
        {
            get { return _fakeBonusResult != null ? _fakeBonusResult.LastWinWasVault() : Bonus.Value.LastWinWasVault(); }
        }

        public System.DateTime ReceivedAt
        {
            get { return _fakeBonusResult != null ? _fakeBonusResult.ReceivedAt : Bonus.Value.ReceivedAt; }
        }

        public void FakeReward(TBonus bonus)
        {
            _fakeBonus = bonus;
            _fakeBonusResult = null;
            _bonus.Value = bonus;
        }

        public List<long> DailyWheelPrizes
        {
            get { return Bonus.Value.GetAllDailyWheelPrizes(); }
        }

        public List<long> DailyWheelPrizesMuliplied
        {
            get { return Bonus.Value.GetAllDailyWheelPrizesMultiplied(); }
        }
    }
}
