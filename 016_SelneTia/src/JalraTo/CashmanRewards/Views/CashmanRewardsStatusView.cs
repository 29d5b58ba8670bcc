/*
 * Shows how many rewards can be collected. A repeating timer set up in Awake calls OnTimerTick,
 * which checks the turbo, instant and daily bonuses, shows the count badge only when the count is
 * above zero, and writes the count into it.
 */
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Utility.Timer;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.CashmanRewards.Views
{
    [RequireComponent(typeof(CashmanRewardsStatusPresenter))]
    public class CashmanRewardsStatusView : Framework.Mvp.ViewBehaviour<CashmanRewardsStatusPresenter>
    {
        #region Unity components

        public Transform Container_CashmanRewardsAvailableCounter;
        public Text Text_CashmanRewardsAvailableCounter;

        #endregion


        private void Awake()
        {
            // Hidden until the first tick has counted the ready bonuses.
            Container_CashmanRewardsAvailableCounter.gameObject.SetActive(false);
            this.SetInterval(OnTimerTick, 1,0);
        }

        private void OnTimerTick()
        {
            var count = 0;

            if (Presenter.TurboBonus.Value.IsReadyToCollect())
                count++;

            if (Presenter.InstantBonus.Value.IsReadyToCollect())
                count++;

            if (Presenter.DailyBonus.Value.IsReadyToCollect())
            {
                count++;
                // This runs on every tick while the daily bonus stays ready, so
                // OpenDailyWheelReward is called again each time.
                Presenter.OpenDailyWheelReward();
            }

            Container_CashmanRewardsAvailableCounter.gameObject.SetActive(count > 0);

            Text_CashmanRewardsAvailableCounter.text = count.ToString();
        }

    }
}
