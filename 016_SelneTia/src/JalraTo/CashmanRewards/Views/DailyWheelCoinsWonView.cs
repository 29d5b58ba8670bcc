/*
 * Runs the coins-won popup for the daily wheel. Start wires the collect button, builds a coin pile
 * for the prize value and starts the animations. Each frame shows the prize scaled by
 * DisplayPrizePercentage, the fraction the animation moves. Collecting plays the finish animation
 * and a coin burst, then tells the presenter. The public Play methods are hooks for animation
 * events.
 */
using System;
using DG.Tweening;
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Utility;
using SelneTia.Framework.Utility.Timer;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.CashmanRewards.Views
{
    public class DailyWheelCoinsWonView : Framework.Mvp.ViewBehaviour<DailyWheelCoinsWonPresenter>
    {
        #region Unity members
        [Range(0f, 1f)]
        public float DisplayPrizePercentage;

        public Text TextPrizeValue;

        public CoinBurst CoinBurst;

        public Button ButtonCollect;
        public Animator Animator;
        public CoinPileContainer CoinPileContainer;
        #endregion
        private float  _lastPrizePercentage = -1f;

        private void Start()
        {
            ButtonCollect.onClick.AddListener(OnCollectClick);
            // The coin pile is built from the prize value, and its animator gets the Start trigger
            // through the callback once the pile exists.
            CoinPileContainer.InstanciateCoinPile(AssetModel, Presenter.PrizeValue, coinPileAnimator =>  
            { 
                coinPileAnimator.SetTrigger("Start");
            });
            Animator.SetTrigger("Start");
        }

        private void SetText(float x)
        {
            // With no text assigned, the popup still animates but shows no amount.
            if (TextPrizeValue == null)
                return;

            if(Mathf.Approximately(_lastPrizePercentage, x))
                return;

            // For example, x 0.25 with a prize of 4,000 shows "@1,000".
            var val = (long)(x * Convert.ToSingle(Presenter.PrizeValue));
            // Above 0.99 the exact prize is shown, so the rounding of the float product cannot
            // leave the last figure short.
            if (x > .99f)
            {
                val = Presenter.PrizeValue;
            }
            TextPrizeValue.text = "@" + val.ToString("n0");
        }

        private void Update()
        {
            SetText(DisplayPrizePercentage);
        }

        private void ClosePopup()
        {
            Presenter.OnCollectClicked();
        }

        private void OnCollectClick()
        {
            Animator.SetTrigger("FinishAnimation");
            // Disabled at once, so a second click cannot start another burst or close the popup
            // twice.
            ButtonCollect.interactable = false;
            PlayClip("Coin Explosion");
            StopClip("Daily Wheel Jackpot Win Layer 2");
            // The presenter is told only after the coin burst finishes, through its callback.
            CoinBurst.Go(ClosePopup);
        }

        #region Animation Events

        public void PlayWinSound()
        {
            PlayClip("Coins Win");
        }

        public void PlayCoinsAscending()
        {
            PlayClip("Coins Ascending Sequence Faster");
        }

        public void PlayCoinExplosion()
        {
            CoinBurst.Explosion();
        }

        public void PlayCoinBurst()
        {
            CoinBurst.Go();
        }
        #endregion
    }
}
