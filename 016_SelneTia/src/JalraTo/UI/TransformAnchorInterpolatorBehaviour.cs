/*
 * Behaviour asset that animates a RectTransform's anchors, treating anchorMin and anchorMax as one
 * state so a UI element can be moved or resized relative to its parent. The start, in and out
 * states each hold a pair of anchors. Snapping writes both corners at once, while animating starts
 * two DOTween tweens with the same curve, duration and delay. Because the work is split in two,
 * each operation returns an InterpolationInfoGroup with one member per anchor, so completion and
 * ForceUpdate cover both.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    /// <summary>
    /// Serializable pair of anchors, stored per state and edited on the asset.
    /// </summary>
    [Serializable]
    public struct  RectTransformAnchorInfo
    {
        public Vector2 AnchorMin;
        public Vector2 AnchorMax;

        public RectTransformAnchorInfo(Vector2 min, Vector2 max)
        {
            AnchorMin = min;
            AnchorMax = max;
        }
    }
    
    [CreateAssetMenu(fileName = "TransformAnchorInOutInterpolatorBehaviour", menuName = "JalraTo/InterpolatorBehaviours/TransformanchorAnchorInterpolatorBehaviour", order = 2)]
    public class TransformAnchor : AbstractGenericInOutInterpolatorBehaviourBase<RectTransform>
    {
        [SerializeField] private RectTransformAnchorInfo _startAnchor;
        [SerializeField] private RectTransformAnchorInfo _inAnchor;
        [SerializeField] private RectTransformAnchorInfo _outAnchor;
        
        private DOGetter<Vector2> GetAnchorMaxGetter(RectTransform target)
        {
            return delegate() { return target.anchorMax; };
        }

        private DOSetter<Vector2> GetAnchorMaxSetter(RectTransform target)
        {
            return delegate(Vector2 x) { target.anchorMax = x; };
        }

        private DOGetter<Vector2> GetAnchorMinGetter(RectTransform target)
        {
            return delegate() { return target.anchorMin; };
        }

        private DOSetter<Vector2> GetAnchorMinSetter(RectTransform target)
        {
            return delegate(Vector2 x) { target.anchorMin = x; };
        }
        
        /// <summary>
        /// Each call builds its own info and tween, and OnComplete marks only that info, so the two
        /// anchor tweens of one animation complete independently.
        /// </summary>
        private IInterpolationInfo MoveInterpolated(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 destPosition, AnimationCurve curve, float time, float delay = 0.0f)
        {
            IInterpolationInfo result =  new InterpolationInfo<RectTransform, Vector2>(getter, setter, destPosition);
            
            // No plugin is passed here, so DOTween picks its default interpolation for Vector2.
            DOTween.To(getter, setter, destPosition, time).SetEase(curve).OnComplete(() => { result.AnimationCompleted();}).SetDelay(delay);
            return result;
        }

        /// <summary>
        /// Both anchors share the curve, time and delay, so they move in step and the rect changes
        /// shape consistently over the animation; the max tween is started first, then the min
        /// tween.
        /// </summary>
        private IInterpolationInfo Interpolate(RectTransform targetTransform, RectTransformAnchorInfo destAnchorInfo, AnimationCurve curve, float time, float delay = 0.0f)
        {
            InterpolationInfoGroup result = new InterpolationInfoGroup();
            result.Add(MoveInterpolated(GetAnchorMaxGetter(targetTransform), GetAnchorMaxSetter(targetTransform), destAnchorInfo.AnchorMax, curve, time, delay));
            result.Add(MoveInterpolated(GetAnchorMinGetter(targetTransform), GetAnchorMinSetter(targetTransform), destAnchorInfo.AnchorMin, curve, time, delay));
            return result;
        }

        /// <summary>
        /// Writes the anchor at once and marks the info completed, so a later ForceUpdate rewrites
        /// dest; the getter is null because nothing is tweened.
        /// </summary>
        private IInterpolationInfo GetAnchorInterpolationAndInvokeIt(DOSetter<Vector2> setter, RectTransform target, Vector2 dest)
        {
            IInterpolationInfo result = new InterpolationInfo<RectTransform, Vector2>(null, setter, dest);
            setter(dest);
            result.AnimationCompleted();
            return result;
        }

        private IInterpolationInfo GetAnchorMaxSetterInterpolationAndInvokeIt(RectTransform target, Vector2 dest)
        {
            DOSetter<Vector2> anchorSetter = GetAnchorMaxSetter(target);
            return GetAnchorInterpolationAndInvokeIt(anchorSetter, target, dest);
        }

        private IInterpolationInfo GetAnchorMinSetterInterpolationAndInvokeIt(RectTransform target, Vector2 dest)
        {
            DOSetter<Vector2> anchorSetter = GetAnchorMinSetter(target);
            return GetAnchorInterpolationAndInvokeIt(anchorSetter, target, dest);
        } 
        
        public override IInterpolationInfo SetStartState()
        {
            // Max is written before min, and the group holds the two infos in that order.
            InterpolationInfoGroup result = new InterpolationInfoGroup();
            result.Add(GetAnchorMaxSetterInterpolationAndInvokeIt(_target, _startAnchor.AnchorMax));
            result.Add(GetAnchorMinSetterInterpolationAndInvokeIt(_target, _startAnchor.AnchorMin));
            return result;        
        }

        public override IInterpolationInfo SetInState()
        {
            InterpolationInfoGroup result = new InterpolationInfoGroup();
            result.Add(GetAnchorMaxSetterInterpolationAndInvokeIt(_target, _inAnchor.AnchorMax));
            result.Add(GetAnchorMinSetterInterpolationAndInvokeIt(_target, _inAnchor.AnchorMin));
            return result;        
        }
        
        public override IInterpolationInfo SetOutState()
        {
            InterpolationInfoGroup result = new InterpolationInfoGroup();
            result.Add(GetAnchorMaxSetterInterpolationAndInvokeIt(_target, _outAnchor.AnchorMax));
            result.Add(GetAnchorMinSetterInterpolationAndInvokeIt(_target, _outAnchor.AnchorMin));
            return result;     
        }
        
        protected override IInterpolationInfo AnimateIn(float delay = 0.0f)
        {
            // Duration is the in curve's last key time; delay is the larger of the asset's delay
            // and the caller's.
            return Interpolate(_target, _inAnchor, _animationCurveIn, TimeIn, Mathf.Max(_delay, delay));
        }

        protected override IInterpolationInfo AnimateOut(float delay = 0.0f)
        {
            return Interpolate(_target, _outAnchor, _animationCurveOut, TimeOut, Mathf.Max(_delay, delay));
        }
    }
}
