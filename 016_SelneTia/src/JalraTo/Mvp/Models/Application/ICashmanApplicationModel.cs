/*
 * Adds to the application model: cancelling a scheduled restart, a portrait check, and promises to
 * unlock orientations or restore the locked ones.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp.Models.Application;
using System.Collections;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Application
{
    public interface ICashmanApplicationModel : IApplicationModel
    {
        void CancelScheduledRestart();

        /// <summary>
        /// Returns an IEnumerator, so it runs only as it is iterated, for example as a coroutine,
        /// and it calls the callback when it finishes.
        /// </summary>
        IEnumerator ChangeOrientation(ScreenOrientation value, System.Action callbackOnFinish);

        bool IsApplicationInPortrait { get; }
        IPromise UnlockAllOrientations();
        IPromise RestoreLockedOrientations();
    }
}
