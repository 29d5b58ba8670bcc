/*
 * Item reveal effect for an opened box. Initialize returns a promise, and Play takes a delay, an
 * interval and a completion callback. Failures are reported through two error events.
 */
using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Collectables;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.Popups
{
    public interface IItemRevealFXBehaviour
    {
        event Action<Exception> OnCreateItemsError;
        event Action<Exception> OnCreateExitBoxFXError;
        IPromise Initialize(IOpenedBox openedBox, Transform fromTransform);
        void Play(float delay, float interval, Action onComplete);
        void Dispose();
    }
}
