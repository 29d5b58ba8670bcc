/*
 * Shares one FlipBookAnimator among every target that uses the same flip book, keyed by the flip
 * book's Id. Registering creates the animator on first use and adds the target. Unregistering
 * removes the target, then disposes and forgets the animator once its target count reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.Fx.FlipBooks
{
    public class FlipBookAnimatorService
    {
        readonly IDictionary<int, FlipBookAnimator> _animators;

        public FlipBookAnimatorService()
        {
            _animators = new Dictionary<int, FlipBookAnimator>();
        }

        public void RegisterForAnimation(IFlipBookAnimationTarget animationTarget)
        {
            if (animationTarget.FlipBook == null)
            {
                // The context argument is null when the target is not a UnityEngine.Object.
                UnityEngine.Debug.LogWarning("Missing animation target ", animationTarget as Object);
                return;
            }
            FlipBookAnimator animator;
            if (!this._animators.TryGetValue(animationTarget.FlipBook.Id, out animator))
            {
                animator = new FlipBookAnimator(animationTarget.FlipBook);
                this._animators.Add(animationTarget.FlipBook.Id, animator);
            }
            animator.AddTarget(animationTarget);
        }

        public void UnregisterForAnimation(IFlipBookAnimationTarget animationTarget)
        {
            if (animationTarget.FlipBook == null)
            {
                return;
            }
            FlipBookAnimator animator;
            // Lookup uses the target's current FlipBook, so it must still be the one it was
            // registered with, or the target stays in its animator.
            if (_animators.TryGetValue(animationTarget.FlipBook.Id, out animator))
            {
                animator.RemoveTarget(animationTarget);
                if (animator.TargetCount == 0)
                {
                    animator.Dispose();
                    _animators.Remove(animationTarget.FlipBook.Id);
                }
            }
        }
    }
}
