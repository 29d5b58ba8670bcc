/*
 * Wraps the daily wheel's Animator. It sets triggers by enum name and routes animation events back
 * to the handler most recently stored for each trigger. The ReadyToSpin event is raised through
 * its own C# event instead of the table, and the Animator is taken from this object when none was
 * assigned in the inspector.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Views
{
    public class DailyWheelAnimation : MonoBehaviour
    {
        [SerializeField]
        private Animator _animator;

        public event Action OnReadyToSpin = () => { };

        /// <summary>
        /// Awake fills in one entry per Triggers value, so indexing by any trigger finds a key.
        /// </summary>
        private readonly Dictionary<Triggers, Action> _events = new Dictionary<Triggers, Action>();

        /// <summary>
        /// Each name is passed as an animator trigger string by ToString, so renaming a value means
        /// renaming the matching animator parameter.
        /// </summary>
        public enum Triggers
        {
            FadeIn,
            FadeOut,
            Spin,
            ToPowerUp
        }
        
        private Animator Animator
        {
            get
            {
                // Looked up once if the serialized field is empty, then cached.
                if (_animator == null)
                {
                    _animator = GetComponent<Animator>();
                }

                return _animator;
            }
        }

        private void Awake()
        {
            foreach (var triggerType in GenericExtensions.GetEnumValues<Triggers>())
            {
                _events.Add(triggerType, null);
            }
        }
        
        public void SetAnimationTriggerAndEvent(Triggers triggerName, Action handler)
        {
            Animator.SetTrigger(triggerName.ToString());
            // The handler replaces any earlier one for this trigger, and it stays registered after
            // it has run.
            _events[triggerName] = handler;
        }

        public void SetTrigger(Triggers triggerName)
        {
            Animator.SetTrigger(triggerName.ToString());
        }
        
        public void SetPowerUpState(bool enabled)
        {
            Animator.SetBool("ShowMultiplier", enabled);
        }

        public void SetActive(bool state)
        {
            Animator.enabled = state;
        }

        /// <summary>
        /// A trigger with no stored handler logs a warning and does nothing. FadeIn, FadeOut and
        /// Spin are routed here; ToPowerUp has no event method below.
        /// </summary>
        private void AnimationEventCallBack(Triggers triggerName)
        {
            Action action;
            if (_events.TryGetValue(triggerName, out action) && action != null)
            {
                action();
            }
            else
            {
                Log.Warn(this, string.Format("AnimationEvent CallBack from {0} has not been defined", triggerName.ToString()));
            }
        }

#pragma warning disable 169 // used by animation events

        private void AnimationEventFadeIn()
        {
            AnimationEventCallBack(Triggers.FadeIn);
        }

        private void AnimationEventFadeOut()
        {
            AnimationEventCallBack(Triggers.FadeOut);
        }
        
        private void AnimationEventReadyToSpin()
        {
            // Bypasses the handler table. The event starts with an empty handler, so this call is
            // safe with no subscribers.
            OnReadyToSpin();
        }

        private void AnimationEventPreSpin()
        {
            AnimationEventCallBack(Triggers.Spin);
        }
#pragma warning restore 169
    }
}
