/*
 * Fires FadeIn or FadeOut triggers on a UI Animator and keeps one callback per trigger. Animation
 * events in the clips call AnimationEventFadeIn or AnimationEventFadeOut by name, and each one
 * runs the stored callback. Calling SetAnimationTriggerAndEvent sets the trigger and replaces the
 * previous callback, which stays registered for later events. A callback that is missing when its
 * event fires is logged as a warning instead of running.
 */
using System;
using System.Collections.Generic;

using SelneTia.JalraTo.Core.Extensions;
using SelneTia.CyleBex.Core.Logging;

using UnityEngine;

namespace SelneTia.JalraTo.Views
{
    public class UIViewAnimation : MonoBehaviour
    {
        /// <summary>
        /// Optional in the inspector, because the Animator property falls back to GetComponent.
        /// </summary>
        [SerializeField] private Animator _animator;

        private readonly Dictionary<Triggers, Action>
            _events = new Dictionary<Triggers, Action>();

        public Animator Animator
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

        /// <summary>
        /// Pre-fills every trigger with null, so later lookups always find the key.
        /// </summary>
        private void Awake()
        {
            foreach (Triggers triggerName in
                GenericExtensions.GetEnumValues<Triggers>())
            {
                _events.Add(triggerName, null);
            }
        }

        /// <summary>
        /// Names must match the Animator's trigger parameters, because ToString supplies the
        /// trigger name.
        /// </summary>
        public enum Triggers
        {
            FadeIn,
            FadeOut,
        }

        public void SetAnimationTriggerAndEvent(Triggers triggerName, Action handler)
        {
            Animator.SetTrigger(triggerName.ToString());
            _events[triggerName] = handler;
        }

        private void AnimationEventCallBack(Triggers triggerName)
        {
            Action action;
            if (_events.TryGetValue(triggerName, out action) && action!=null)
            {
                action();
            }
            else
            {
                Log.Warn(this, string.Format("AnimationEvent CallBack from {0} has not been defined", triggerName.ToString()));
            }
        }

        /// <summary>
        /// Invoked by name from an animation event, so renaming this method breaks the event.
        /// </summary>
        public void AnimationEventFadeIn()
        {
            AnimationEventCallBack(Triggers.FadeIn);
        }

        public void AnimationEventFadeOut()
        {
            AnimationEventCallBack(Triggers.FadeOut);
        }
    }
}
