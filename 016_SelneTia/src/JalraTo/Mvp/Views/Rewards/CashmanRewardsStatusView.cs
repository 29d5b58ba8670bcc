/*
 * Shows a badge counting the cashman rewards that are ready to collect. Awake hides the badge and
 * starts a loop on the CoroutineScheduler's lobby group. Each pass counts the ready turbo, instant
 * and daily bonuses, shows the badge only when the count is above zero, and then waits
 * _viewUpdateRate seconds. OnDestroy ends the loop and stops the coroutine.
 */
using System.Collections;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.Mvp.Presenters.Rewards.RewardStatus;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Rewards
{
    [RequireComponent(typeof(CashmanRewardsStatusPresenter))]
    public class CashmanRewardsStatusView : ViewBehaviour<CashmanRewardsStatusPresenter>
    {
        /// <summary>
        /// Seconds between recounts.
        /// </summary>
        [SerializeField] private float _viewUpdateRate = 1;
        [SerializeField] private Transform _cashmanRewardsAvailableCounterContainer;
        [SerializeField] private TextMeshProUGUI _cashmanRewardsAvailableCounterText;

        private bool _active;
        private IEnumerator _updateCoroutine;

        private void Awake()
        {
            _active = true;
            _cashmanRewardsAvailableCounterContainer.gameObject.SetActive(false);
            // The returned enumerator is kept so that OnDestroy can stop this same coroutine.
            _updateCoroutine = CoroutineScheduler.Instance.RunCoroutine(UpdateView(), CoroutineScheduler.CoroutineGroupType.LobbyGroup);
        }

        private IEnumerator UpdateView()
        {
            while (_active)
            {
                int rewardsReady = 0;

                if (Presenter.TurboBonus.Value.IsReadyToCollect())
                {
                    rewardsReady++;
                }
                if (Presenter.InstantBonus.Value.IsReadyToCollect())
                {
                    rewardsReady++;
                }
                if (Presenter.DailyBonus.Value.IsReadyToCollect())
                {
                    rewardsReady++;

                    // A ready daily bonus also asks the presenter to open the daily wheel reward,
                    // on every pass for as long as it stays ready.
                    Presenter.OpenDailyWheelReward();
                }

                _cashmanRewardsAvailableCounterContainer.gameObject.SetActive(rewardsReady>0);
                _cashmanRewardsAvailableCounterText.text = rewardsReady.ToString();

                yield return new WaitForSeconds(_viewUpdateRate);
            }
        }

        protected override void OnDestroy()
        {
            // Clearing the flag makes the while loop end at its next check.
            _active = false;

            base.OnDestroy();
            CoroutineScheduler.Instance.StopCoroutine(_updateCoroutine,
                CoroutineScheduler.CoroutineGroupType.LobbyGroup);
        }
    }

}
