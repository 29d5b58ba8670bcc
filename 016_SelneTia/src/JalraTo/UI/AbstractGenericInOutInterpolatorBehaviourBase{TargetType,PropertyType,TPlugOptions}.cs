/*
 * Generic in/out animation of a single property. Derived classes say how to read and write the
 * property on the target and which DOTween plugin interpolates its type. This layer stores the
 * three serialized end values and turns each request into either an instant write or a tween. Both
 * paths return an InterpolationInfo holding the setter and destination. It is marked completed at
 * once for writes and from the tween's OnComplete callback for animations, so a later ForceUpdate
 * can reapply the final value.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    public abstract class AbstractGenericInOutInterpolatorBehaviourBase<TargetType, PropertyType, TPlugOptions>: AbstractGenericInOutInterpolatorBehaviourBase<TargetType> where TPlugOptions:struct, IPlugOptions
    {
        /// <summary>
        /// Values written or tweened to for the start, in and out states, edited on the asset.
        /// </summary>
        [SerializeField] private PropertyType _startValue;
        [SerializeField] private PropertyType _inValue;
        [SerializeField] private PropertyType _outValue;
        
        /// <summary>
        /// Cache behind the Plugin property; each derived getter creates its plugin on first use
        /// and keeps it here.
        /// </summary>
        protected ABSTweenPlugin<PropertyType, PropertyType, TPlugOptions> _plugin;
        
        protected abstract DOGetter<PropertyType> PropertyGetter(TargetType target);

        protected abstract DOSetter<PropertyType> PropertySetter(TargetType target);
        
        protected abstract ABSTweenPlugin<PropertyType, PropertyType, TPlugOptions> Plugin { get; }

        public override IInterpolationInfo SetStartState()
        {
            return SetState(PropertySetter(_target), _startValue);
        }

        public override IInterpolationInfo SetInState()
        {
            return SetState(PropertySetter(_target), _inValue);    
        }
        
        public override IInterpolationInfo SetOutState()
        {
            return SetState(PropertySetter(_target), _outValue);    
        }
        
        protected override IInterpolationInfo AnimateIn(float delay = 0.0f)
        {
            // Tweens from whatever value the target has now toward the in value, over the in
            // curve's length; AnimateOut mirrors this with the out value and out curve.
            return Interpolate(_target, _inValue, _animationCurveIn, TimeIn, Mathf.Max(_delay, delay));
        }

        protected override IInterpolationInfo AnimateOut(float delay = 0.0f)
        {
            return Interpolate(_target, _outValue, _animationCurveOut, TimeOut, Mathf.Max(_delay, delay));
        }
        
        private IInterpolationInfo MoveInterpolated(DOGetter<PropertyType> getter, DOSetter<PropertyType> setter, PropertyType destValue, AnimationCurve curve, float time, float delay = 0.0f)
        {
            IInterpolationInfo result =  new InterpolationInfo<TargetType, PropertyType>(getter, setter, destValue);
            
            // The tween itself is not kept, so result is its only handle; it stays in progress
            // until DOTween fires OnComplete after the delay plus the duration.
            DOTween.To(Plugin, getter, setter, destValue, time).SetEase(curve).OnComplete(() => { result.AnimationCompleted();}).SetDelay(delay);
            return result;
        }

        private IInterpolationInfo Interpolate(TargetType target, PropertyType destValue, AnimationCurve curve, float time, float delay = 0.0f)
        {
            DOGetter<PropertyType> getter = PropertyGetter(target);
            DOSetter<PropertyType> setter = PropertySetter(target);
            return MoveInterpolated(getter, setter, destValue, curve, time, delay);
        }

        private IInterpolationInfo SetState(DOSetter<PropertyType> setter, PropertyType value)
        {
            // No getter is needed because nothing is interpolated; the value is written and the
            // info marked completed before returning, so a later ForceUpdate rewrites the same
            // value.
            IInterpolationInfo result = new InterpolationInfo<TargetType, PropertyType>(null, setter, value);
            setter(value);
            result.AnimationCompleted();
            return result;
        }
    }
}
