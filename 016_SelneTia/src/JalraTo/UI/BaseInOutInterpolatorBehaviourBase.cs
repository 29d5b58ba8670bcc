/*
 * Serialized settings asset shared by the in/out interpolator behaviours. It holds a start delay,
 * a logging switch, and three flags that decide whether in and out requests animate or snap, and
 * whether an out request is skipped. It also holds an easing curve for each direction, and each
 * curve sets its animation's duration, which is the time of its last key.
 */
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    public abstract class BaseInOutInterpolatorBehaviourBase:ScriptableObject
    {
        [SerializeField] protected float _delay;
        [SerializeField] protected bool _logEnabled;
        
        [SerializeField] protected bool _inStateTransitionEnabled = true;
        [SerializeField] protected bool _outStateTransitionEnabled = true;
        [SerializeField] protected bool _outStateEnabled = true;

        /// <summary>
        /// The default curve goes from 0 at time 0 to 1 at time 1 with flat tangents, so it eases
        /// in and out over one second.
        /// </summary>
        [SerializeField]
        protected AnimationCurve _animationCurveIn = new AnimationCurve
        {
            keys = new[]
            {
                new Keyframe(time: 0.0f, value: 0.0f, inTangent: 0.0f, outTangent: 0.0f),
                new Keyframe(time: 1.0f, value: 1.0f, inTangent: 0.0f, outTangent: 0.0f)
            }
        };
        
        [SerializeField]
        protected AnimationCurve _animationCurveOut = new AnimationCurve
        {
            keys = new[]
            {
                new Keyframe(time: 0.0f, value: 0.0f, inTangent: 0.0f, outTangent: 0.0f),
                new Keyframe(time: 1.0f, value: 1.0f, inTangent: 0.0f, outTangent: 0.0f)
            }
        };
        
        protected float TimeIn
        {
            get
            {
                // Duration comes from the last key's time: a curve whose final key sits at 0.5
                // makes the in animation last half a second.
                return _animationCurveIn.keys[_animationCurveIn.keys.Length-1].time;
            }
        }
        
        protected float TimeOut
        {
            get
            {
                return _animationCurveOut.keys[_animationCurveOut.keys.Length-1].time;
            }
        }

        protected bool InStateTransitionEnabled
        {
            get { return _inStateTransitionEnabled; }
        }

        protected bool OutStateTransitionEnabled
        {
            get { return _outStateTransitionEnabled; }
        }
    }
}
