/*
 * Drives the daily wheel's Animator and routes animation events back into code. Callers fire
 * Animator triggers named after the Triggers enum, and can register a handler at the same time.
 * When a clip later reaches an animation event, the matching private method looks up the handler
 * stored for that trigger and runs it, or logs a warning if none is set. The ready-to-spin event
 * is raised through OnReadyToSpin instead of going through the handler table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Views.DailyWheel
{
    [RequireComponent(typeof(Animator))]
    public class DailyWheelAnimation : MonoBehaviour
    {
        /// <summary>
        /// Each member's name is passed verbatim to Animator.SetTrigger, so the Animator's
        /// parameters must be spelled exactly like these members.
        /// </summary>
        public enum Triggers
        {
            FadeIn,
            FadeOut,
            Spin,
            Skip,
            UserCanCollect
        }

        /// <summary>
        /// Starts as an empty delegate so it is never null when raised.
        /// </summary>
        public event Action OnReadyToSpin = () => { };

        [SerializeField] private Animator _animator;

        private readonly Dictionary<Triggers, Action> _events = new Dictionary<Triggers, Action>();

        private Animator Animator
        {
            get
            {
                if (_animator == null)
                {
                    _animator = GetComponent<Animator>();
                }

                return _animator;
            }
        }

        private void Awake()
        {
            // Pre-filling every trigger with null makes the table hold each key. The indexer then
            // replaces entries, and a missing handler shows up through the null check.
            foreach (var type in CSharpExtensions.GetEnumValues<Triggers>())
            {
                _events.Add(type, null);
            }
        }

        public void SetAnimationTriggerAndEvent(Triggers triggerName, Action handler)
        {
            Animator.SetTrigger(triggerName.ToString());
            // The handler stays stored until it is replaced, so a later animation event for the
            // same trigger runs it again.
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

        private void AnimationEventCallBack(Triggers triggerName)
        {
            Action callback;
            if (_events.TryGetValue(triggerName, out callback) && callback != null)
            {
                callback();
            }
            else
            {
                Log.Warn(this, string.Format("AnimationEvent CallBack from {0} has not been defined", triggerName.ToString()));
            }
        }

        //Called from animator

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
            OnReadyToSpin.Call();
        }

        /// <summary>
        /// The pre-spin animation event runs the handler registered under Triggers.Spin.
        /// </summary>
        private void AnimationEventPreSpin()
        {
            AnimationEventCallBack(Triggers.Spin);
        }
        public void PlayAnimation(string animationName)
        {
            _animator.Play(animationName);
        }
    }
}
