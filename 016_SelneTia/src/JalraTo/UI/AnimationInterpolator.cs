/*
 * Couples one serialized target object with one serialized in/out interpolator behaviour. Before
 * every state change or animation, the base class calls SetTarget, which hands _target to
 * _interpolator. The base then reaches _interpolator through the Interpolator override to drive
 * it.
 */
using System;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace SelneTia.JalraTo.UI
{
    [Serializable]
    public class AnimationInterpolator<TargetType, InterpolatorTargetType> : AnimationInterpolatorBase where InterpolatorTargetType : AbstractGenericInOutInterpolatorBehaviourBase<TargetType>, IAbstractGenericInOutInterpolatorBehaviour
    {
        [SerializeField]
        protected TargetType _target;
        [SerializeField]
        protected InterpolatorTargetType _interpolator;

        public AnimationInterpolator()
        {
            
        }

        /// <summary>
        /// The delay goes into the inherited _delay, which the base passes to DoAnimationIn and
        /// DoAnimationOut.
        /// </summary>
        public AnimationInterpolator(TargetType targetType, InterpolatorTargetType interpolatorType, float delay)
        {
            _target = targetType;
            _interpolator = interpolatorType;
            _delay = delay;
        }

        protected override void SetTarget()
        {
            _interpolator.SetTarget(_target);
        }

        protected override IAbstractGenericInOutInterpolatorBehaviour Interpolator
        {
            get
            {
                return _interpolator;
            }
        }
    }
}
