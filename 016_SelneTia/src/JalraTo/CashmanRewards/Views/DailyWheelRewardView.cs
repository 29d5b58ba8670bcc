/*
 * Runs the daily wheel popup. Awake sets up the wheel from the presenter's prizes and colours and
 * waits for the intro animation's ready signal. That signal enables the spin button and schedules
 * an automatic spin after five seconds. A spin, by button or timer, asks the presenter to collect
 * the bonus; success starts the spin animation, and failure restarts the app. When the wheel
 * finishes, the collect dialog opens. Meanwhile MultiplierEffect, tweened by SetMultiplierEffect,
 * is applied each frame to the segments and the jackpot text.
 */
namespace SelneTia.JalraTo.CashmanRewards.Views
{
    using System.Collections.Generic;
    using DG.Tweening;
    using DG.Tweening.Core;
    using DG.Tweening.Plugins.Options;
    using Framework.Mvp;
    using Framework.StateMachine;
    using Framework.Utility.Timer;
    using Mvp.Components;
    using Presenters;
    using UnityEngine;
    using UnityEngine.UI;
    using TranslationKeys = Mvp.Localization.TranslationKeys;

    public class DailyWheelRewardView : ViewBehaviour<DailyWheelRewardPresenter>, IEnterStateHandler, IInitializeStateHandler<bool>
    {
        public Button SpinTheWheelButton;
        public Text JackpotText;

        private WheelComponent _wheel;
        private DailyWheelAnimation _dailyWheelAnimation;

        [SerializeField]
        private WheelTicker _wheelTicker;

        private bool _hasSpun;
        /// <summary>
        /// Set by the state's initialize step; when true, entering the state closes the popup at
        /// once.
        /// </summary>
        public bool _needToClosePopup;
        public RewardsMultiplierView Popup_MultiplierBar;

        /// <summary>
        /// Starts below the default effect of 0, so the first Update always refreshes the segments
        /// and the jackpot text.
        /// </summary>
        private float _previousMultiplierEffect = -1.0f;
        /// <summary>
        /// Read by Update as a blend from the lowest vault value, at 0, to the highest, at 1.
        /// </summary>
        public float MultiplierEffect;
        TweenerCore<float, float, FloatOptions> _tweenMultiplierEffect;
        long _winValueOnWheel;

        private void Awake()
        {
            _dailyWheelAnimation = GetComponent<DailyWheelAnimation>();
            // Follows whether the presenter needs the multiplier animation;
            // BaseRewardMultiplierView switches it off when its drain sequence completes.
            _dailyWheelAnimation.SetPowerUpState(Presenter.MultiplierAnimationRequired);

            _wheel = GetComponent<WheelComponent>();
            
            _wheel.Initialise(Presenter.AssetModel, Presenter.Prizes, Presenter.PrizesMultiplied, Presenter.PrizeIsVault, new List<SegmentType>(Presenter.WheelSegmentColors));
            _wheel.OnSpinComplete += OnSpinWheelComplete;
            _wheel.OnSpinStopped += OnSpinWheelStopped;
            _dailyWheelAnimation.OnReadyToSpin += EnableWheelControls;
            SpinTheWheelButton.onClick.AddListener(CollectBonusAndSpin);
            // The button stays disabled until the intro animation reports it is ready to spin.
            SpinTheWheelButton.interactable = false;
        }

        public void OnInitializeState(bool needToClosePopup)
        {
            _needToClosePopup = needToClosePopup;
        }

        /// <summary>
        /// For a wheel loaded into a container state: takes the state's flag and runs the state
        /// entry at once, as the container calls it when both the load and the entry have happened.
        /// </summary>
        public void Initialize(bool needToClosePopup)
        {
            OnInitializeState(needToClosePopup);
            OnEnterState();
        }

        /// <summary>
        /// Does nothing unless the initialize flag asked for the popup to close.
        /// </summary>
        public void OnEnterState()
        {
            if (_needToClosePopup)
            {
                _dailyWheelAnimation.SetActive(true);
                Presenter.OnClose();
            }
        }

        public void SetMultiplierEffect(float percentLevelIndex, float timeStep)
        {
            // Each call starts a new tween; the OnComplete sets the exact target, so Update sees
            // the final value.
            _tweenMultiplierEffect = DOTween.To(() => MultiplierEffect, x => MultiplierEffect = x, percentLevelIndex, timeStep);
            _tweenMultiplierEffect.OnComplete(() =>
            {
                MultiplierEffect = percentLevelIndex;
            });
        }

        private void Update()
        {
            // Refreshes when the effect has risen or when the last win was not a vault win. After
            // a vault win, the prize text set by OnCollectionComplete is overwritten only if the
            // effect rises again.
            if (_previousMultiplierEffect < MultiplierEffect || !Presenter.LastWinWasVault)
            {
                _previousMultiplierEffect = MultiplierEffect;

                _wheel.ApplyMultiplierToSegments(MultiplierEffect);

                // Linear blend: with values of 1,000 and 5,000 and an effect of 0.5, this gives
                // 3,000.
                float jackpotWin = MultiplierEffect *(Presenter.MaxVaultCoinValue(true) - Presenter.MaxVaultCoinValue(false)) + Presenter.MaxVaultCoinValue(false);
                long jackpotWinLong = (long)jackpotWin;
                // Near full, the float sum and the truncating cast can fall short of the top
                // value, so the top value is used directly.
                if (MultiplierEffect > 0.99f)
                {
                    jackpotWinLong = Presenter.MaxVaultCoinValue(true);
                }

                JackpotText.text = jackpotWinLong.ToString("n0");
            }
        }

        private void EnableWheelControls()
        {
            _dailyWheelAnimation.OnReadyToSpin -= EnableWheelControls;
            // Unsubscribing keeps this to one run. The timeout spins for the player after five
            // seconds; if they pressed first, _hasSpun turns the timed call into a no-op.
            this.SetTimeout(CollectBonusAndSpin, 5.0f);
            SpinTheWheelButton.interactable = true;
        }

        private void CollectBonusAndSpin()
        {
            if (_hasSpun)
            {
                return;
            }

            SpinTheWheelButton.interactable = false;
            EnableUI();
            // Set before the request, so a tap plus the timer, or repeated taps, start only one
            // collection.
            _hasSpun = true;
            Presenter.CollectBonus(OnCollectionComplete, OnCollectionFailed);
        }

        private void OnCollectionComplete()
        {
            if (Presenter.LastWinWasVault)
            {
                // A vault win shows the actual prize in the jackpot text.
                JackpotText.text = Presenter.PrizeValue.ToString("n0");
            }

            _winValueOnWheel = Presenter.LastCoinReward;

            // The Spin trigger starts the animation, with the ticker's ReverseTicker passed as its
            // event.
            _dailyWheelAnimation.SetAnimationTriggerAndEvent(DailyWheelAnimation.Triggers.Spin, _wheelTicker.ReverseTicker);
        }

        private void OnCollectionFailed()
        {
            Presenter.RestartApp();
        }

        private void StartSpinningWheel()
        {
            _winValueOnWheel = Presenter.LastCoinReward;
            _wheel.SpinToValue(_winValueOnWheel);
            StopWheel();
        }

        private void StopWheel()
        {
            _wheel.StopSpinning();
        }

        private void OnSpinWheelStopped()
        {
            PlayClip("Daily Wheel Prize Selected", 0, false, Framework.Audio.AudioGroups.Sounds);
        }

        private void OnSpinWheelComplete()
        {
            // Unsubscribes so the collect dialog opens only once.
            _wheel.OnSpinComplete -= OnSpinWheelComplete;
            
            Presenter.OpenCollectDialog();
        }

        #region Animation Events

        public void AnimationEventPlayAppearsSound()
        {
            PlayClip("Daily Wheel Appears", 0, false, Framework.Audio.AudioGroups.Sounds);
        }

        public void AnimationEventPlayDailyWheelPointsMultiplier()
        {
            PlayClip("Daily Wheel Points Multiplier", 0, false, Framework.Audio.AudioGroups.Sounds);
        }

        public void AnimationEventPlaySpinSound()
        {
            PlayClip("Daily Wheel Spin", 0, false, Framework.Audio.AudioGroups.Sounds);
        }

        public void AnimationEventPlayDailyWheelOutSound()
        {
            PlayClip("Daily Wheel Out", 0, false, Framework.Audio.AudioGroups.Sounds);
        }

        #endregion
    }
}
