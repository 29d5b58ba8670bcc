/*
 * Wraps an Image's fillAmount: SetTo jumps to a value, and AnimateTo tweens there with DOTween
 * using the given curve as easing. Only one tween is kept; starting another kills the previous one
 * and replaces both callbacks. The begin callback is raised once, after more than 0.2 seconds of
 * the tween have elapsed, and the complete callback runs when the tween finishes.
 */
namespace SelneTia.JalraTo.CashmanRewards.Views.Components
{
    using System;
    using DG.Tweening;
    using DG.Tweening.Core;
    using DG.Tweening.Core.Easing;
    using DG.Tweening.Plugins.Options;
    using UnityEngine;
    using UnityEngine.UI;

    public class RewardFillAnimator
    {
        private readonly Image _fillMask;
        private readonly AnimationCurve _fillValueDecreaseCurve;

        private TweenerCore<float, float, FloatOptions> _tweener;
        private Action _onBeginCallBack;
        private Action _oncompleteCallBack;
        
        public RewardFillAnimator(Image fillMask, AnimationCurve fillValueDecreaseCurve)
        {
            _fillMask = fillMask;
            _fillValueDecreaseCurve = fillValueDecreaseCurve;
            
            // Null references fail at construction rather than on the first tween.
            Validate();
        }

        private void Validate()
        {
            if (_fillMask == null)
            {
                throw new Exception(this + " fillMask supplied is null.");
            }
            if (_fillValueDecreaseCurve == null)
            {
                throw new Exception(this + " fillValueDecreaseCurve supplied is null.");
            }
        }

        public void SetTo(float fillValue)
        {
            _fillMask.fillAmount = fillValue;
        }

        public void AnimateTo(float fillValue, float time, Action onBeginCallBack, Action onCompleteCallBack)
        {
            _oncompleteCallBack = onCompleteCallBack;
            _onBeginCallBack = onBeginCallBack;

            if (_tweener != null)
            {
                // Kill(false) stops the old tween where it is without firing its OnComplete; its
                // callbacks were already replaced above.
                _tweener.Kill(false);
            }

            _tweener = DOTween.To(() => _fillMask.fillAmount,
                               x => _fillMask.fillAmount = x,
                               fillValue,
                               time);
            _tweener.SetEase(_fillValueDecreaseCurve);
            _tweener.OnUpdate(ConsiderLateBegin);
            _tweener.OnComplete(SafeOncompleteCallBack);
        }

        private void ConsiderLateBegin()
        {
            // Checked on each update; once past 0.2 seconds the update hook is removed, so the
            // begin callback runs once. A tween of 0.2 seconds or less never gets past this check,
            // so its begin callback is not raised.
            if (_tweener.Elapsed() > 0.2f)
            {
                SafeBeginCallBack();
                _tweener.OnUpdate(null);
            }
        }

        /// <summary>
        /// Either callback may be null, in which case nothing runs.
        /// </summary>
        private void SafeBeginCallBack()
        {
            if (_onBeginCallBack != null)
            {
                _onBeginCallBack();
            }
        }

        private void SafeOncompleteCallBack()
        {
            if (_oncompleteCallBack != null)
            {
                _oncompleteCallBack();
            }
        }
    }
}
