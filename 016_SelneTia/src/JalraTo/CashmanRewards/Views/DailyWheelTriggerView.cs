/*
 * Once its state is entered, checks every second whether the daily bonus can be collected. It
 * opens the daily wheel when it can and no listed view is in the middle of a collection.
 */
namespace SelneTia.JalraTo.CashmanRewards.Views
{
    using System.Collections.Generic;
    using Framework.Mvp;
    using Framework.StateMachine;
    using Framework.Utility.Timer;
    using Cashman.CashmanRewards.Models;
    using SelneTia.JalraTo.Mvp.Models.Rewards;
    using Presenters;
    using RewardsPopup;
    using UnityEngine;

    [RequireComponent(typeof(CashmanRewardsStatusPresenter))]
    public class DailyWheelTriggerView : ViewBehaviour<CashmanRewardsStatusPresenter>, IEnterStateHandler
    {
        public List<GameObject> BlockingViews;

        public void OnEnterState()
        {
            this.SetInterval(OnTimerTick, 1.0f);
        }

        private void OnTimerTick()
        {
            if (Presenter.DailyBonus.Value.IsReadyToCollect() && NotBlockedByColletAnimation)
            {
                Presenter.OpenDailyWheelReward();
            }
        }

        private bool NotBlockedByColletAnimation
        {
            // A null list blocks nothing; otherwise every listed view must be free.
            get { return BlockingViews == null || BlockingViews.TrueForAll(ViewIsNotInCollectState); }
        }

        private bool ViewIsNotInCollectState(GameObject viewGameObject)
        {
            ICashmanRewardView cashmanRewardView = viewGameObject.GetComponent<ICashmanRewardView>();
            // A view without an ICashmanRewardView never blocks.
            return cashmanRewardView == null || !cashmanRewardView.IsCollectionInProgress;
        }
    }
}
