/*
 * A queued notification shown on demand that reports completion by passing itself. Its lowercase
 * gameObject property matches the one Unity components already provide.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots.Queueable
{
    public interface IQueueableNotification
    {
        event Action<IQueueableNotification> OnCompleted;
        void Show();
        GameObject gameObject { get; }
    }
}
