/*
 * Counts a reward up through a list of bands from the presenter, where each band holds a coin
 * total and a multiplier text. BeginShowingCoinCountText tweens from 0 to the first band and tells
 * the animator whether to skip the multiplier stage. Each UpdateMultiplierText call tweens from
 * the previous band's coins to the next band's. On reaching the last band it fires the subclass's
 * exit trigger, and the close animation ends by closing the presenter.
 */
using System.Collections.Generic;
using DG.Tweening;
using SelneTia.JalraTo.Mvp.Presenters.Rewards;
using SelneTia.JalraTo.Util;
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Rewards
{
    [RequireComponent(typeof (Animator))]
    public abstract class AbstractCashmanRewardWinView<TPresenter> : ViewBehaviour<TPresenter>
        where TPresenter : AbstractCashmanRewardPresenter
    {
        #region tween values

        [SerializeField] private float _rewardCoinCountTweenDuration = 0.5f;
        [SerializeField] private float _multiplierRewardCoinCountTweenDuration = 0.5f;
        [SerializeField] private Ease _rewardCoinCountTweenEase = Ease.Linear;
        #endregion

        #region Serialized Vars

        [SerializeField] protected TextMeshProUGUI RewardText;
        [SerializeField] protected TextMeshProUGUI MultiplierText;

        #endregion

        #region Private Vars

        protected Animator Animator;
        private const string TriggerSkipMultilier = "SkipMultiplier";
        /// <summary>
        /// Supplied by subclasses and fired once the last band is reached.
        /// </summary>
        protected abstract string ExitMultiplierStateTriggerName { get; }

        private List<CashmanRewardBand> _rewardBands;

        private int _currentRewardBand;

        private Tweener _coinTween;

        #endregion

        protected virtual void Awake()
        {
            Animator = GetComponent<Animator>();
        }

        private void RunRewardCoinCountAnimation(float duration)
        {
            // The tween starts at the previous band's coins, or at 0 for the first band, so each
            // count continues where the last one stopped.
            long previousRewardCoinValue = (_currentRewardBand <= 0) ? 0 : _rewardBands[_currentRewardBand - 1].Coins;
            long rewardValue = _rewardBands[_currentRewardBand].Coins;
            // A non-positive band is reported to the presenter, but its tween still runs.
            if (rewardValue <= 0)
            {
                Presenter.RaiseNotValidRewardError();
            }

            // Any running count tween is killed first, so two tweens never write the text at once.
            _coinTween.SafeKill();

            _coinTween = new LongTweener(previousRewardCoinValue, rewardValue, duration, x =>
            {
                UpdateReward(x.ToString("N0"));
            }).Tweener
            .SetEase(_rewardCoinCountTweenEase);
        }

        private void UpdateReward(string rewardValue)
        {
            RewardText.text = rewardValue;
            if (_currentRewardBand < _rewardBands.Count)
            {
                MultiplierText.text = _rewardBands[_currentRewardBand].Multiplier;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _coinTween.SafeKill();
        }

        public void BeginShowingCoinCountText()
        {
            _rewardBands = Presenter.GetRewardBands();
            _currentRewardBand = 0;
            // With a single band there is no multiplier stage to show, so the animator is told to
            // skip it.
            Animator.SetBool(TriggerSkipMultilier, _rewardBands.Count == 1);
            RunRewardCoinCountAnimation(_rewardCoinCountTweenDuration);
        }

        public void UpdateMultiplierText()
        {
            // Example with bands of 1,000, 2,000 and 5,000 coins. The first call tweens from 1,000
            // to 2,000. The second tweens from 2,000 to 5,000, and because index 2 is the last, it
            // also fires the exit trigger.
            _currentRewardBand++;
            // Calls made after the last band start no further tween.
            if (_currentRewardBand < _rewardBands.Count)
            {
                RunRewardCoinCountAnimation(_multiplierRewardCoinCountTweenDuration);
            }

            if (_currentRewardBand == _rewardBands.Count - 1)
            {
                Animator.SetTrigger(ExitMultiplierStateTriggerName);
            }
        }

        public void OnCloseAnimationCompleted()
        {
            Presenter.Close();
        }
    }
}
