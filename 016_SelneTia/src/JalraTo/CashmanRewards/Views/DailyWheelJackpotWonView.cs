/*
 * Runs the jackpot-won popup for the daily wheel. Start wires the collect button and starts the
 * animation. Each frame shows the prize scaled by the animated DisplayPrizePercentage field, and
 * collecting plays the finish animation and a coin burst, then tells the presenter. The methods
 * under Animation Events are hooks for the animator, including the two-layer jackpot sound.
 */
using System;
using DG.Tweening;
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Utility.Timer;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.CashmanRewards.Views
{
    public class DailyWheelJackpotWonView : Framework.Mvp.ViewBehaviour<DailyWheelJackpotWonPresenter>
    {
        #region Unity members
        [Range(0f, 1f)]
        public float DisplayPrizePercentage;

        public Text TextPrizeValue;

        public CoinBurst CoinBurst;

        public Button ButtonCollect;
        public Animator Animator;
        #endregion
        private float  _lastPrizePercentage = -1f;

        private void Start()
        {
            ButtonCollect.onClick.AddListener(OnCollectClick);
            Animator.SetTrigger("Start");
        }

        private void SetText(float x)
        {
            if (TextPrizeValue == null)
                return;

            if(Mathf.Approximately(_lastPrizePercentage, x))
                return;

            // For example, x 0.5 with a prize of 20,000 shows "@10,000", and anything above 0.99
            // shows the exact prize.
            var val = (long)(x * Convert.ToSingle(Presenter.PrizeValue));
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
            // Stops the second jackpot layer, which PlayJackpotSound may have left playing or
            // scheduled.
            StopClip("Daily Wheel Jackpot Win Layer 2");
            CoinBurst.Go(ClosePopup);
        }

        #region Animation Events

        public void PlayCoinExplosion()
        {
            CoinBurst.Explosion();
        }

        public void PlayCoinBurst()
        {
            CoinBurst.Go();
        }

        public void PlayJackpotSound()
        {
            // Layer 2 is started, stopped at once and rescheduled on the DSP clock to begin when
            // layer 1 ends. With a 3-second layer 1, layer 2 starts 3 seconds after this call.
            var jackpotAudio = PlayClip("Daily Wheel Jackpot Win Layer 1");
            var audioClip = PlayClip("Daily Wheel Jackpot Win Layer 2", 0f, true);
            audioClip.Stop();
            audioClip.PlayScheduled(AudioSettings.dspTime+jackpotAudio.clip.length);
        }
        #endregion
    }
}
