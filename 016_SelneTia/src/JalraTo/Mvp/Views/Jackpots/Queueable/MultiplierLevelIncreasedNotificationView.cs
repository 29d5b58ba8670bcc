/*
 * A queueable notification that plays its Animator's "Open" trigger on Show and raises OnCompleted
 * with itself only when NotifyOfAnimationCompleted is called from outside, so a queue waiting on
 * it advances only after that call.
 */
using System;
using UnityEngine;
using SelneTia.JalraTo.Core.Extensions.CSharp;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots.Queueable
{
    [RequireComponent(typeof(Animator))]
    public class MultiplierLevelIncreasedNotificationView : MonoBehaviour, IQueueableNotification
    {
        private Animator _animator;

        private void Awake()
        {
            // RequireComponent guarantees the Animator that Show relies on.
            _animator = GetComponent<Animator>();
        }

        public event Action<IQueueableNotification> OnCompleted;

        GameObject IQueueableNotification.gameObject
        {
            get { return gameObject; }
        }

        public void Show()
        {
            _animator.SetTrigger("Open");
        }

        public void NotifyOfAnimationCompleted()
        {
            OnCompleted.Call(this);
        }
    }
}
