/*
 * Runs the vault collect popup. When the presenter loads the view, it picks the instant or turbo
 * animator branch and fetches the reward bands for that source. UpdateMultiplierText then tweens
 * the win value from the previous band's coins to the current band's coins. Each call moves on one
 * band, and the collect trigger fires after the last one. Every frame Update shows the win value
 * scaled by the RewardValueTween fraction. Collecting plays a coin burst, then the close
 * animation, and CloseAnimationComplete hands control back to the presenter.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Utility.Timer;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.CashmanRewards.Views
{
    [RequireComponent(typeof(CashmanRewardVaultCollectPopupPresenter))]
    public class
        CashmanRewardVaultCollectPopupView : Framework.Mvp.ViewBehaviour<CashmanRewardVaultCollectPopupPresenter>
    {
        #region Unity members

        /// <summary>
        /// These strings must match parameter names in the Animator controller. SkipMultiplier is
        /// set as a bool, the others as triggers.
        /// </summary>
        private const string TRIGGER_COLLECT = "ToCollect";
        private const string TRIGGER_CLOSE = "ToClose";
        private const string TRIGGER_INSTANT = "ToInstant";
        private const string TRIGGER_TURBO = "ToTurbo";
        private const string TRIGGER_SKIP_MULTIPLIER = "SkipMultiplier";

        public Animator Animator;
        public Text InstantReward;
        public Text TurboReward;
        public Text Multiplier;
        public Button CollectButton;
        
        /// <summary>
        /// The fraction of the current win value shown, read every frame by Update.
        /// </summary>
        [Range(0f,1f)]
        public float RewardValueTween;

        public CoinBurst CoinBurst;

        #endregion
        
        private List<CashmanRewardBand> _rewardBands;
        /// <summary>
        /// Index of the next band UpdateMultiplierText will show. It equals the band count once
        /// every band has been shown.
        /// </summary>
        private int _currentRewardBand;
        private long _winValue;
        /// <summary>
        /// Keeps Update from formatting text before the bands and the first win value exist.
        /// </summary>
        private bool _viewDidLoad;
        
        private void Awake()
        {
            Presenter.OnLoadView += OnLoadView;
        }

        private void OnLoadView()
        {
            // Unsubscribing here makes the setup run only once, even if the presenter raises
            // OnLoadView again.
            Presenter.OnLoadView -= OnLoadView;
            
            // A source other than these two leaves the animator on its default branch.
            switch (Presenter.CollectionSource)
            {
                case VaultCollectionSource.INSTANT_REWARD:
                    Animator.SetTrigger(TRIGGER_INSTANT);
                    break;

                case VaultCollectionSource.TURBO_REWARD:
                    Animator.SetTrigger(TRIGGER_TURBO);
                    break;
            }

            CollectButton.onClick.AddListener(OnCollectClick);

            _rewardBands = Presenter.GetRewardBands(Presenter.CollectionSource);
            _currentRewardBand = 0;

            // With one band there is no step between multipliers to show, so the animator is told
            // to skip that part.
            if (_rewardBands.Count == 1)
            {
                Animator.SetBool(TRIGGER_SKIP_MULTIPLIER, true);
            }
            else
            {
                Animator.SetBool(TRIGGER_SKIP_MULTIPLIER, false);
            }

            UpdateMultiplierText();
            _viewDidLoad = true;
        }

        public void Update()
        {
            if(!_viewDidLoad)
                return;

            SetText(RewardValueTween);
        }

        private void SetText(float x)
        {
            // For example, x 0.5 with a win value of 1,000 shows "@500". The "n0" format groups
            // digits by the current culture.
            var val = Convert.ToInt64(Convert.ToDouble(x) * Convert.ToDouble(_winValue));
            InstantReward.text = "@" + val.ToString("n0");
            TurboReward.text = "@" + val.ToString("n0");

            // Above 0.99 the exact win value is shown, so rounding cannot leave the final figure
            // short.
            if (x > .99f)
            {
                InstantReward.text = "@" + _winValue.ToString("n0");
                TurboReward.text = "@" + _winValue.ToString("n0");
            }
        }

        private void OnCollectClick()
        {
            CollectButton.interactable = false;
            StopClip("Cashman Rewards Collection Jackpot Layer 2");
            PlayClip("Coin Explosion");
            
            CoinBurst.Go(PlayCloseAnimation);

            // The listener is removed and the button disabled, so one click starts one burst and
            // one close.
            CollectButton.onClick.RemoveListener(OnCollectClick);
        }

        private void PlayCloseAnimation()
        {
            Animator.SetTrigger(TRIGGER_CLOSE);
        }

        public void CloseAnimationComplete()
        {
            Presenter.DisplayWinBalanceAndClosePopup();
        }

        public void UpdateMultiplierText()
        {
            // For example, with band coins 100 and 500 the first call tweens from 0 to 100 and the
            // second from 100 to 500.
            var min = 0L;
            if (_currentRewardBand > 0)
            {
                min = _rewardBands[_currentRewardBand - 1].Coins;
            }
            var max = _rewardBands[_currentRewardBand].Coins;

            // Resetting to min right away makes the next Update show the start of the range, not
            // the end of the previous band.
            _winValue = min;
            
            Multiplier.text = _rewardBands[_currentRewardBand].Multiplier;

            // Tweens a value from 0 to 1 over half a second. Halfway through a 100-to-500 band,
            // 0.5 gives 0.5 × 400 + 100 = 300.
            DOTween.To(value =>
            {
                if(Mathf.Approximately(1, value))
                {
                    // At the end the value snaps to max, so the last tween step lands exactly on
                    // the band's coins.
                    _winValue = max;
                }
                else
                {
                    _winValue = Convert.ToInt64(Convert.ToDouble(value) * Convert.ToDouble(max - min)) + min;
                }
            }, 0, 1, .5f);

            // The index advances once the tween has started, and reaching the band count plays the
            // collect animation.
            _currentRewardBand++;
            if (_currentRewardBand == _rewardBands.Count)
            {
                Animator.SetTrigger(TRIGGER_COLLECT);
            }
        }
    }
}
