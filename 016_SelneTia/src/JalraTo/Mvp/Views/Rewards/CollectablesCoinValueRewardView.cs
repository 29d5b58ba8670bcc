/*
 * Shows the coin reward amount counting up, with an optional collect button. Setting the
 * presenter's CoinRewardValue fires the Start animation trigger. BeginShowingCoinCountText then
 * tweens the text from a fraction of the amount up to the full amount. When the tween ends, the
 * view may wait for collection and close, and may reveal the collect button. The button only
 * accepts clicks after its reveal animation has finished, and only while the UI is active and the
 * rewards are collected.
 */
using DG.Tweening;
using SelneTia.JalraTo;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Mvp.Presenters.Rewards;
using SelneTia.JalraTo.Mvp.Views.Animations;
using SelneTia.JalraTo.UI;
using SelneTia.JalraTo.Util;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Rewards
{
    /// <summary>
    /// These empty subclasses fix the generic trigger type, giving concrete classes that Unity can
    /// attach as components.
    /// </summary>
    public sealed class CollectablesCoinRewardAnimationEventSystem : AbstractAnimationEventSystem<CollectablesCoinRewardTrigger>
    {
    }

    public sealed class CollectablesCoinRewardAnimationEventSystemCallback : AbstractAnimationEventSystemCallback<
        CollectablesCoinRewardTrigger>
    {
    }

    /// <summary>
    /// View displaying animated coin reward.
    /// </summary>
    [RequireComponent(typeof(Animator), typeof(CollectablesCoinValueRewardPresenter), typeof(CollectablesCoinRewardAnimationEventSystem))]
    public sealed class CollectablesCoinValueRewardView : CashmanViewBehaviour<CollectablesCoinValueRewardPresenter>
    {
        [SerializeField] private float _rewardCoinCountTweenDuration = 0.5f;
        [SerializeField] private Ease _rewardCoinCountTweenEase = Ease.Linear;
        [SerializeField] private TextMeshProUGUI _rewardText;
        /// <summary>
        /// Fraction of the reward the count starts from. For example, 10000 coins at 0.25 starts
        /// the tween at 2500.
        /// </summary>
        [SerializeField, Range(0,1)] private float _startTweenAtPercentage;
        /// <summary>
        /// When set, the end of the tween waits for a successful collection and then closes the
        /// popup.
        /// </summary>
        [SerializeField] private bool _closeOnAnimationComplete;
        /// <summary>
        /// Keeps references that were serialized under the old field name.
        /// </summary>
        [FormerlySerializedAs("_closeButton")]
        [SerializeField] private CashmanButton _collectButton;

        private Tweener _coinTween;
        private Animator _animator;
        private IAnimationEventSystem<CollectablesCoinRewardTrigger> _animationEventSystem;

        /// <summary>
        /// Looked up once and then cached.
        /// </summary>
        private IAnimationEventSystem<CollectablesCoinRewardTrigger> AnimationEventSystem =>
            _animationEventSystem ?? (_animationEventSystem = this.GetComponent<IAnimationEventSystem<CollectablesCoinRewardTrigger>>());

        protected override void Awake()
        {
            InitButton();
            // Every change of the coin value fires the Start trigger again.
            Presenter.CoinRewardValue.OnChange += OnCoinRewardValueSet;
            base.Awake();
        }

        private void OnCoinRewardValueSet(long coinRewardValue)
        {
            AnimationEventSystem.SetAnimationTriggerAndEventCallback(CollectablesCoinRewardTrigger.Start);
        }

        private void InitButton()
        {
            if (_collectButton != null)
            {
                AddViewStateButton(_collectButton);
                // Called at once with the current value, so the button state is correct from the
                // start.
                Presenter.AreRewardsCollected.AddListenerAndCallIt(OnRewardsCollected);
                // Raycasts stay off until the reveal animation finishes, so the button cannot be
                // clicked while it is hidden.
                _collectButton.targetGraphic.raycastTarget = false;
                _collectButton.onClick.AddListener(OnCollectButtonClicked);
                _collectButton.SetAudioModel(CashmanAudioModel);
            }
        }

        private void OnCollectButtonClicked()
        {
            // Disabling the button first stops repeated clicks from dispatching Close more than
            // once.
            _collectButton.interactable = false;
            Presenter.Close();
        }

        private void OnRewardsCollected(bool areRewardsCollected)
        {
            UpdateButtonsState();
        }

        protected override void UpdateButtonsState()
        {
            base.UpdateButtonsState();
            if (_collectButton != null)
            {
                // Both conditions are needed: the view must be active and enabled, and the
                // presenter must report the rewards as collected.
                _collectButton.interactable = UiEnabledAndStateActive.Value && Presenter.AreRewardsCollected.Value;
            }
        }

        private void RunRewardCoinCountAnimation(float duration)
        {
            // The cast truncates, so 999 coins at 0.5 start at 499.
            long startValue = (long)(Presenter.CoinRewardValue.Value * _startTweenAtPercentage);
            long rewardValue = Presenter.CoinRewardValue.Value;

            // The previous tween is killed so that two tweens never write to the text at once.
            _coinTween.SafeKill();
            // The "N0" format adds group separators and no decimals in the current culture. For
            // example, 1234567 shows as "1,234,567" under en-US.
            _coinTween = new LongTweener(startValue, rewardValue, duration, x => { UpdateReward(x.ToString("N0")); }).Tweener
                .SetEase(_rewardCoinCountTweenEase);

            if (_closeOnAnimationComplete)
            {
                // Both completion handlers can be attached; each one removes itself when it runs.
                _coinTween.onComplete += OnAnimationComplete;
            }

            if(_collectButton != null)
            {
                _coinTween.onComplete += ShowCoinButton;
            }
        }

        private void OnAnimationComplete()
        {
            _coinTween.onComplete -= OnAnimationComplete;
            Presenter.AwaitRewardCollectedThenClose();
        }

        private void ShowCoinButton()
        {
            _coinTween.onComplete -= ShowCoinButton;
            // The UI is enabled before the reveal trigger; raycasts on the button still wait for
            // OnButtonRevealComplete.
            EnableUI();
            AnimationEventSystem.SetAnimationTriggerAndEventCallback(CollectablesCoinRewardTrigger.RevealCollectButton, OnButtonRevealComplete);
        }

        private void OnButtonRevealComplete()
        {
            _collectButton.targetGraphic.raycastTarget = true;
        }

        private void UpdateReward(string rewardValue)
        {
            _rewardText.text = rewardValue;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The presenter's events are unsubscribed so that they stop reaching a destroyed view.
            Presenter.CoinRewardValue.OnChange -= OnCoinRewardValueSet;
            if(_collectButton != null)
            {
                Presenter.AreRewardsCollected.OnChange -= OnRewardsCollected;
                _collectButton.onClick.RemoveListener(OnCollectButtonClicked);
            }
            // Killing the tween stops its update and completion callbacks from touching destroyed
            // objects.
            _coinTween.SafeKill();
        }

        public void BeginShowingCoinCountText()
        {
            RunRewardCoinCountAnimation(_rewardCoinCountTweenDuration);
        }

        public void OnCloseAnimationCompleted()
        {
            Presenter.Close();
        }
    }
}
