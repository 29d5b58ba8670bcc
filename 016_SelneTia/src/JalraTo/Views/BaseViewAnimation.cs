/*
 * View base that exposes an Animator and a TriggerAnimation event. Subclasses call
 * OnTriggerAnimation to raise the event, which does nothing when there are no subscribers.
 */
using System;
using SelneTia.JalraTo.Core;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp;
using UnityEngine;

namespace SelneTia.JalraTo.Views
{
    public class BaseViewAnimation : BasicViewBehaviour
    {
        public event Action TriggerAnimation;
        public Animator Animator;

        protected void OnTriggerAnimation()
        {
            TriggerAnimation?.Invoke();
        }
    }
}
