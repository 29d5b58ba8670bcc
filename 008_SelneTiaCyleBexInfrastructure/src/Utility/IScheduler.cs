using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Infrastructure.Utility {
    /// <summary>
    /// Interface for a platform-specific scheduler
    /// </summary>
    public interface IScheduler {

        /// <summary>
        /// Gets whether or not the caller is the main thread
        /// </summary>
        bool IsMainThread { get; }

        /// <summary>
        /// Submits the specified coroutine for execution
        /// </summary>
        /// <param name="coroutine">The coroutine to submit</param>
        void SubmitCoroutine(IEnumerator coroutine);

        /// <summary>
        /// Submits the specified coroutines for execution
        /// </summary>
        /// <param name="batch">
        /// An enumeration of coroutines to submit.
        /// </param>
        /// <returns>A promise that will be resolved when all of the coroutines finish running.</returns>
        IPromise SubmitCoroutines(IEnumerable<IEnumerator> batch);

        /// <summary>
        /// Submits the specified action for execution on the main thread
        /// </summary>
        /// <param name="action">The action to submit for execution</param>
        void SubmitAction(Action action);
    }
}
