/*
 * Eases the scroll rect's normalized position toward a target over a time set by a speed.
 * StartScroll tweens a 0-to-1 progress value with a cubic in-out ease. On each tween update, the
 * current position is blended toward the target by that progress value, so the final update, at
 * progress 1, lands exactly on the target. The start and end of the tween raise ScrollStarted and
 * ScrollEnded. IsScrolling stays true from StartScroll until the tween completes.
 */
#region

using System;
using DG.Tweening;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using UnityEngine.UI;

#endregion

namespace SelneTia.JalraTo.UI.Scroller
{
    public class ScrollerTweener
    {
        private Tweener _tween;
        /// <summary>
        /// Eased tween progress from 0 to 1. It is used as the lerp factor, not as a position.
        /// </summary>
        private float _tweenValue;
        private float _targetTweenValue;
        private readonly ScrollRect _scrollRect;
        private float _animationSpeed;
        private float _tweenDuration;

        public ScrollerTweener(ScrollRect scrollRect, float animationSpeed)
        {
            _scrollRect = scrollRect;
            _animationSpeed = animationSpeed;
        }

        public event Action ScrollStarted;
        public event Action ScrollEnded;

        public bool IsScrolling => _tween != null;

        /// <summary>
        /// Uses the horizontal axis whenever the rect allows horizontal scrolling, and the vertical
        /// axis otherwise.
        /// </summary>
        private float ScrollNormalizedPosition
        {
            get => _scrollRect.horizontal ? _scrollRect.horizontalNormalizedPosition : _scrollRect.verticalNormalizedPosition;
            set
            {
                if (_scrollRect.horizontal)
                    _scrollRect.horizontalNormalizedPosition = value;
                else
                    _scrollRect.verticalNormalizedPosition = value;
            }
        }

        /// <summary>
        /// For example, a speed of 1.75 gives a scroll of about 0.57 s.
        /// </summary>
        public float TweenDuration => 1f / _animationSpeed;

        public void StartScroll(float targetNormalizedPosition)
        {
            _targetTweenValue = targetNormalizedPosition;

            _tween = DOTween.To(() => 0f, axis => _tweenValue = axis, 1f, TweenDuration)
                            .SetEase(Ease.InOutCubic)
                            .OnStart(OnTweenStart)
                            .OnComplete(OnTweenComplete)
                            .OnUpdate(OnTweenUpdate);
        }

        private void OnTweenStart()
        {
            ScrollStarted.Call();
        }

        private void OnTweenUpdate()
        {
            // Lerps from the live position rather than from a fixed start, so the movement
            // compounds frame by frame.
            ScrollNormalizedPosition = UnityEngine.Mathf.Lerp(ScrollNormalizedPosition, _targetTweenValue, _tweenValue);
        }

        private void OnTweenComplete()
        {
            // Cleared before ScrollEnded is raised, so handlers already see IsScrolling as false.
            _tween = null;
            ScrollEnded.Call();
        }
    }
}
