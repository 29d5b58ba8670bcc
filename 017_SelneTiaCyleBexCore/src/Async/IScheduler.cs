using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Core.Async
{
    /// <summary>
    /// Allows actions to be submitted to a primary background thread automatically to ensure they run on the main thread.
    /// </summary>
    public interface IScheduler
    {
        /// <summary>
        /// Raised with the frame delta in seconds, as read by ActiveAppDeferredCall.
        /// </summary>
        event Action<float> GameClock;

        bool IsMainThread { get; }

        void SubmitCoroutine(IEnumerator coroutine);
        IPromise SubmitCoroutines(IEnumerable<IEnumerator> batch);
        void SubmitAction(Action action);
    }
}
