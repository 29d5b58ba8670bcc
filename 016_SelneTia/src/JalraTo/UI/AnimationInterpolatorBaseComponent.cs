/*
 * Base for scene components that each drive one animation interpolator. A subclass builds the
 * interpolator in Initialize, and each public command (set start, in or out state, animate in or
 * out, force update) is forwarded to that single instance. The instance is created lazily on first
 * use rather than when the component wakes.
 */
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    public abstract class AnimationInterpolatorBaseComponent: MonoBehaviour, IAnimationInterpolator
    {
        protected abstract AnimationInterpolatorBase Initialize();

        /// <summary>
        /// Numeric tag exposed read-only through Tag; the description is passed on by group
        /// subclasses when they build their interpolator.
        /// </summary>
        [SerializeField] protected int _tag;
        [SerializeField] protected string _description;

        protected AnimationInterpolatorBase _animationInterpolatorScript;
        public AnimationInterpolatorBase AnimationInterpolatorScript
        {
            get
            {
                // Initialize runs on the first access and its result is reused; if it returns
                // null, the next access calls it again.
                if (_animationInterpolatorScript == null)
                {
                    _animationInterpolatorScript = Initialize();
                }
                
                return _animationInterpolatorScript;
            }
        }

        public int Tag
        {
            get { return _tag; }
        }

        public void SetInState()
        {
            AnimationInterpolatorScript.SetInState();
        }

        public void SetStartState()
        {
            AnimationInterpolatorScript.SetStartState();
        }
        
        public void SetOutState()
        {
            AnimationInterpolatorScript.SetOutState();
        }

        public void DoAnimationIn()
        {
            AnimationInterpolatorScript.DoAnimationIn();
        }

        public void DoAnimationOut()
        {
            AnimationInterpolatorScript.DoAnimationOut();
        }

        public void ForceUpdate()
        {
            AnimationInterpolatorScript.ForceUpdate();
        }
    }
}
