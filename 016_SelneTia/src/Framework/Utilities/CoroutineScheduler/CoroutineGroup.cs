/*
 * A component that runs coroutines on its own game object so they can be stopped together,
 * wrapping each coroutine with optional start and end callbacks. Stopping can call back at once or
 * after the end of the frame plus one more frame.
 */
using UnityEngine;
using System.Collections;
using System;

namespace SelneTia.Framework.Utilities.CoroutineScheduler
{
    public class CoroutineGroup : MonoBehaviour
    {
        /// <summary>
        /// Returns the wrapping enumerator that was started, so callers need this value, not their
        /// own enumerator, to stop the coroutine individually.
        /// </summary>
        public IEnumerator RunCoroutine(IEnumerator enumerator, System.Action onStartCallback = null, System.Action onEndCallback = null)
        {
            IEnumerator run = Run(enumerator, onStartCallback, onEndCallback);

            StartCoroutine(run);

            return run;
        }

        /// <summary>
        /// The callback still runs when nothing was running.
        /// </summary>
        public void StopCoroutines(bool safeWait = false, Action callback = null)
        {
            UnityEngine.Debug.Log(">> StopAllCoroutines on groupName " + gameObject.name);
            StopAllCoroutines();

            if (safeWait)
                WaitAndRaiseCallback(new WaitForEndOfFrame(), callback);
            else
                SafeInvoke(callback);
        }

        void WaitAndRaiseCallback(YieldInstruction yieldInstruction, Action callback)
        {
            StartCoroutine(WaitAndCall(yieldInstruction, callback));
        }

        /// <summary>
        /// After the given instruction, yield return null waits one further frame before the
        /// callback.
        /// </summary>
        IEnumerator WaitAndCall(YieldInstruction yieldInstruction, System.Action callback)
        {
            yield return yieldInstruction;

            yield return null;

            SafeInvoke(callback);
        }

        IEnumerator Run(IEnumerator enumerator, System.Action onStartCallback, System.Action onEndCallback)
        {
            SafeInvoke(onStartCallback);

            // Yielding the enumerator runs it as a nested coroutine, so onEndCallback fires only
            // after it finishes and never fires when the group is stopped first.
            yield return enumerator;

            SafeInvoke(onEndCallback);
        }

        void SafeInvoke(Action action)
        {
            if (action != null)
                action();
        }
    }
}
