/*
 * Backs the daily wheel reward popup with values read from the rewards model that Locator returns:
 * the wheel's prizes, plain and multiplied, the segment colours, which prizes are vault wins, and
 * the last win. CollectBonus starts a collection on the model and keeps its success callback until
 * the promise resolves. OnBonusCollected then runs that callback once and clears it. A failed
 * collection raises an InvalidBonus error carrying the caller's failure callback.
 * OpenCollectDialog and OnClose dispatch state machine triggers, and OnDestroy calls
 * InvalidateLambdas, which pairs with the this.Lambda wrappers around the promise callbacks.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.Mvp.Components;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Mvp.Presenters;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Presenters
{
    public class DailyWheelRewardPresenter : Framework.Mvp.PresenterBehaviour
    {
        #region Static
        /// <summary>
        /// Eighteen segments, six colours repeated three times in the same order, so segment i and
        /// segment i + 6 share a colour. The list is static, so every instance hands out this one
        /// list.
        /// </summary>
        private static readonly List<SegmentType> SegmentColors = new List<SegmentType>
        {
            SegmentType.Purple, SegmentType.Blue, SegmentType.Pink, SegmentType.Green, SegmentType.Yellow,
            SegmentType.Red, SegmentType.Purple, SegmentType.Blue, SegmentType.Pink, SegmentType.Green,
            SegmentType.Yellow, SegmentType.Red, SegmentType.Purple, SegmentType.Blue, SegmentType.Pink,
            SegmentType.Green, SegmentType.Yellow, SegmentType.Red
        };
        #endregion

        #region Properties
        private CashmanRewardsModel RewardsModel
        {
            get { return Locator.Get<CashmanRewardsModel>(); }
        }
        
        /// <summary>
        /// Filled lazily by Bonus from the model's bindable on first read. After that the cached
        /// instance is returned, even if the model's Bonus value changes later.
        /// </summary>
        private IDailyRewardBonus _bonus;
        private IDailyRewardBonus Bonus
        {
            get { return _bonus ?? (_bonus = RewardsModel.DailyReward.Bonus.Value); }
        }

        public IList<long> Prizes
        {
            get { return RewardsModel.DailyReward.DailyWheelPrizes; }
        }

        public IList<long> PrizesMultiplied
        {
            get { return RewardsModel.DailyReward.DailyWheelPrizesMuliplied; }
        }

        public IEnumerable<SegmentType> WheelSegmentColors
        {
            get { return SegmentColors; }
        }
        #endregion

        public long MaxVaultCoinValue(bool doMultiplied)
        {
            // For example, doMultiplied true returns the bonus's maximum multiplied vault coin
            // value; false returns the plain maximum.
            return doMultiplied ? Bonus.MaxMultipliedVaultCoinValue() : Bonus.MaxVaultCoinValue();
        }

        public void OpenCollectDialog()
        {
            Dispatch(StateMachineEvents.Triggers.OpenDailyWheelCollectMessage);
        }

        /// <summary>
        /// Holds the success callback while a collection is pending, so a non-null value also marks
        /// a request in flight.
        /// </summary>
        private Action _onCollectComplete;

        private void OnDestroy()
        {
            InvalidateLambdas();
        }
        
        public void OnClose()
        {
            Dispatch(StateMachineEvents.Triggers.CloseDailyWheelRewardsPopup);
        }

        public void CollectBonus(Action onCollectComplete, Action onCollectionFailed)
        {
            // A second call while a collection is pending returns at once, and that call's
            // callbacks are never run.
            if(_onCollectComplete != null)
                return;
            _onCollectComplete = onCollectComplete;
#pragma warning disable 618
            RewardsModel.DailyReward.CollectBonus()
                .Then(this.Lambda<IBonusesCollectedData>(OnBonusCollected))
#pragma warning restore 618
                .Fail(this.Lambda<Exception>(error =>
                {
                    // On failure the error path takes over, and the failure callback travels with
                    // the InvalidBonus error instead of being called here.
                    ThrowError(Error.InvalidBonus.WithCallBack(onCollectionFailed));
                }));
        }

        private void OnBonusCollected(IBonusesCollectedData data)
        {
            // The callback runs before the field is cleared, so a CollectBonus call made from
            // inside it is still treated as in flight and ignored.
            _onCollectComplete();
            _onCollectComplete = null;
        }

        public IList<bool> PrizeIsVault
        {
            get
            {
                // A new list is built on each read, one entry per bonus prize in order. For
                // example, prizes Coins, Vault, Coins give false, true, false.
                var result = new List<bool>();
                foreach (var prize in Bonus.Prizes)
                    result.Add(prize.Type == RewardPrizeType.Vault);
                return result;
            }
        }

        public bool MultiplierAnimationRequired
        {
            get { return RewardsModel.MultiplierAnimationRequired; }
        }

        public long PrizeValue
        {
            // Returns the same model value as LastCoinReward below.
            get { return RewardsModel.DailyReward.LastCoinReward; }
        }

        public bool LastWinWasVault
        {
            get { return RewardsModel.DailyReward.LastWinWasVault; }
        }

        public long LastCoinReward
        {
            get { return RewardsModel.DailyReward.LastCoinReward; }
        }

        public void RestartApp()
        {
            Locator.Get<ApplicationModel>().RestartApplication();
        }
    }
}
