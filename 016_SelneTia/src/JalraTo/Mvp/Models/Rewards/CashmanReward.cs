/*
 * Wraps one bonus type from the bonus service. It keeps the current bonus as a bindable value that
 * follows store updates, and it remembers the last collected bonus for prize queries. FakeReward
 * injects a bonus and turns on fake mode; while that mode is on, store updates are ignored. The
 * next CollectBonus then returns the injected bonus at the end of a frame instead of calling the
 * service. After that fake collect, real updates resume, and the current bonus reloads from the
 * store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelneTia.Cashman.CashmanRewards.Models.FakeRewards;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Integration.Bonuses.v2;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Rewards
{
    public class CashmanReward<TBonus> : ICashmanReward where TBonus : class, IRewardBonus
    {
        #region Private Fields

        private readonly MutableBindableProperty<TBonus> _bonus;
        /// <summary>
        /// Seeded with the first bonus the store returns, then replaced on each collect;
        /// LastCollectedPrize, LastCoinReward, LastWinWasVault and ReceivedAt all read it.
        /// </summary>
        private TBonus _lastCollectedBonus;
        /// <summary>
        /// While true, OnBonusUpdated skips store reads, so an injected bonus is not overwritten.
        /// </summary>
        private bool _fakingBonus;
        private readonly IBonusService _bonusService;

        #endregion

        #region Fields

        public bool IsEnabled = true;

        #endregion

        #region Constructor

        public CashmanReward(IBonusService bonusService)
        {
            _bonusService = bonusService;
            // The handler is subscribed before the first manual read, so later store changes reach
            // the bindable property.
            _bonusService.BonusStoreReader.BonusDataUpdated += OnBonusUpdated;
            _bonus = new MutableBindableProperty<TBonus>();
            OnBonusUpdated();
        }

        #endregion

        #region Public Properties

        public BindableProperty<TBonus> Bonus { get { return _bonus; } }
        public IRewardBonus RewardBonus { get { return _bonus.Value; } }

        /// <summary>
        /// Reads the first collected prize; ElementAt throws ArgumentOutOfRangeException when the
        /// bonus has no collected prizes.
        /// </summary>
        public ICoinRewardPrizeValue LastCollectedPrize { get { return _lastCollectedBonus.CollectedPrizes.ElementAt(0); } }

        #endregion

        #region Private Methods

        private void OnBonusUpdated()
        {
            if (!_fakingBonus)
            {
                _bonus.Value = _bonusService.BonusStoreReader.GetBonusWithType<TBonus>();

                // The store value fills this only while nothing has been recorded, so a bonus that
                // was really collected is never replaced by a store update.
                if (_lastCollectedBonus == null)
                    _lastCollectedBonus = _bonus.Value;
            }
        }

        #endregion

        #region IBonus Implementation

        public IPromise<IBonusesStatus> RefreshBonusStatus(IEnumerable<BonusType> filter = null)
        {
            return _bonusService.RefreshBonuses(filter);
        }

        public IPromise<IBonusesCollectedData> CollectBonus()
        {
            return _fakingBonus ? CollectFakeBonus() : CollectRealBonus();
        }

        /// <summary>
        /// Wraps the service promise so that the last collected bonus is recorded before listeners
        /// are dispatched; anyone reading LastCoinReward in the handler then sees the new collect.
        /// </summary>
        private IPromise<IBonusesCollectedData> CollectRealBonus()
        {
            var bonusCollectedPromise = new Promise<IBonusesCollectedData>();

            _bonusService.CollectBonus<TBonus>()
                .Then(bonusCollectedData =>
                {
                    // Takes the first bonus in the result as TBonus.
                    _lastCollectedBonus = bonusCollectedData.Bonuses.Cast<TBonus>().First();
                    bonusCollectedPromise.Dispatch(bonusCollectedData);
                })
                .Fail(bonusCollectedPromise.ReportFail);

            return bonusCollectedPromise;
        }

        #endregion

        #region ICashmanReward Implementation

        public long LastCoinReward { get { return _lastCollectedBonus.AccumulatedCoinPrize(); } }
        public bool LastWinWasVault { get { return _lastCollectedBonus.LastWinWasVault(); } }
        public DateTime ReceivedAt { get { return _lastCollectedBonus.ReceivedAt; } }

        public List<long> DailyWheelPrizes { get { return Bonus.Value.GetAllDailyWheelPrizes(); } }

        public List<long> DailyWheelPrizesMuliplied { get { return Bonus.Value.GetAllDailyWheelPrizesMultiplied(); } }

        /// <summary>
        /// Only switches modes: the fake is collected on the next CollectBonus call.
        /// </summary>
        public void FakeReward(TBonus bonus)
        {
            _bonus.Value = bonus;
            _fakingBonus = true;
        }

        #endregion Cashman related

        #region Fake Bonus Handling

        //Collects the bonus one frame after the assigned bonus, so it can be used in case of mocking the event.
        private IPromise<IBonusesCollectedData> CollectFakeBonus()
        {
            // Recorded right away, so the last-collect properties reflect the fake before the
            // promise resolves.
            _lastCollectedBonus = _bonus.Value;
            var fakePromise = new Promise<IBonusesCollectedData>();

            Scheduler.Instance.SubmitCoroutine(CollectFakeBonusOnNextFrame(fakePromise));

            return fakePromise;
        }

        private IEnumerator CollectFakeBonusOnNextFrame(Promise<IBonusesCollectedData> fakePromise)
        {
            yield return new WaitForEndOfFrame();

            // The result wraps only the injected bonus.
            fakePromise.Dispatch(new FakeBonusCollectedData(new List<IBonus>
            {
                _lastCollectedBonus
            }));

            // The flag is cleared before the reload; otherwise OnBonusUpdated would skip the store
            // and the fake bonus would stay current.
            _fakingBonus = false;
            OnBonusUpdated();
        }

        #endregion
    }
}
