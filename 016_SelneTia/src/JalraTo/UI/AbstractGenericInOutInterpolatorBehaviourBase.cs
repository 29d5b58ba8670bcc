/*
 * Base for per-target in/out animation assets. A caller first binds the object to animate with
 * SetTarget, then asks for the in or out transition. Each request either runs the derived
 * animation or snaps straight to the end state, as set by the transition flags inherited from the
 * settings base. Derived classes supply the tweens and the instant state setters, and every path
 * that touches the target returns an IInterpolationInfo describing the change.
 */
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    public abstract class AbstractGenericInOutInterpolatorBehaviourBase<T> : BaseInOutInterpolatorBehaviourBase, IAbstractGenericInOutInterpolatorBehaviour
    {
        /// <summary>
        /// Object the derived animations act on; it keeps its default value until SetTarget is
        /// called, so bind it before any Set…State or DoAnimation… call.
        /// </summary>
        protected T _target;
        
        protected abstract IInterpolationInfo AnimateIn(float delay = 0.0f);

        protected abstract IInterpolationInfo AnimateOut(float delay = 0.0f);
        
        public abstract IInterpolationInfo SetStartState();
        public abstract IInterpolationInfo SetInState();
        public abstract IInterpolationInfo SetOutState();

        public void SetTarget(T target)
        {
            _target = target;
        }
        
        public IInterpolationInfo DoAnimationIn(float delay = 0.0f)
        {
            if (InStateTransitionEnabled)
            {
                if (_logEnabled)
                {
                    UnityEngine.Debug.Log("AnimateIn " + name);
                }

                // The larger of the asset's own delay and the caller's wins: with _delay 0.2 and
                // delay 0.5 the tween starts after 0.5 s, and with delay 0 it starts after 0.2 s.
                return AnimateIn(Mathf.Max(_delay, delay));
            }
            else
            {
                // With in transitions disabled the target jumps to its in state at once and the
                // delay is ignored.
                return SetInState();
            }
        }

        public IInterpolationInfo DoAnimationOut(float delay = 0.0f)
        {
            // When the out state is disabled the target is left untouched and the caller gets null
            // instead of an info object.
            if (_outStateEnabled)
            {
                if (OutStateTransitionEnabled)
                {
                    if (_logEnabled)
                    {
                        UnityEngine.Debug.Log("AnimateOut " + name);
                    }

                    return AnimateOut(Mathf.Max(_delay, delay));
                }
                else
                {
                    return SetOutState();
                }
            }

            return null;
        }
    }
}
