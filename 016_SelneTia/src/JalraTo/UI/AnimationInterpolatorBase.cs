/*
 * Drives one interpolator behaviour through its in, start and out states and its in and out
 * animations. Each public method first calls SetTarget, then forwards to Interpolator and keeps
 * the returned info, so ForceUpdate can advance the latest animation.
 */
using System;

using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    [Serializable]
    public class AnimationInterpolatorBase : IAnimationInterpolator
    {
        [SerializeField]
        protected float _delay;

        protected IInterpolationInfo _currentAnimationInfo;

        /// <summary>
        /// Getter-only and null in this class, so every method except ForceUpdate relies on a
        /// subclass overriding it.
        /// </summary>
        protected virtual IAbstractGenericInOutInterpolatorBehaviour Interpolator { get; }

        protected virtual void SetTarget()
        {

        }

        public virtual void SetInState()
        {
            SetTarget();
            _currentAnimationInfo = Interpolator.SetInState();
        }

        public virtual void SetStartState()
        {
            SetTarget();
            _currentAnimationInfo = Interpolator.SetStartState();
        }

        public virtual void SetOutState()
        {
            SetTarget();
            _currentAnimationInfo = Interpolator.SetOutState();
        }

        public virtual void DoAnimationIn()
        {
            SetTarget();
            _currentAnimationInfo = Interpolator.DoAnimationIn(_delay);
        }

        public virtual void DoAnimationOut()
        {
            SetTarget();
            _currentAnimationInfo = Interpolator.DoAnimationOut(_delay);
        }

        public virtual void ForceUpdate()
        {
            // Does nothing until one of the other methods has stored an info.
            if (_currentAnimationInfo != null)
                _currentAnimationInfo.ForceUpdate();
        }
    }

}
