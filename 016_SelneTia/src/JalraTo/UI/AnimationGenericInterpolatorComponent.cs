/*
 * Scene-side binding that pairs an object to animate with an in/out behaviour asset and a delay,
 * and builds the AnimationInterpolator for them when the base class first asks for it.
 */
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    public class AnimationGenericInterpolatorComponent<TargetType, InterpolatorTargetType>:AnimationInterpolatorBaseComponent
    where InterpolatorTargetType : AbstractGenericInOutInterpolatorBehaviourBase<TargetType>
    {
        [SerializeField] private TargetType _target;
        [SerializeField] private InterpolatorTargetType _interpolator;
        [SerializeField] protected float _delay;
        
        private IAnimationInterpolator _animationInterpolator1;

        protected override AnimationInterpolatorBase Initialize()
        {
            return new AnimationInterpolator<TargetType, InterpolatorTargetType>(_target, _interpolator, _delay);
        }
    }
}
