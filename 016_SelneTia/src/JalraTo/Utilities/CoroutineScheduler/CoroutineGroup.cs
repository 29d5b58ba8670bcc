/*
 * Runs coroutines on its own GameObject so a set of them can be stopped together. RunCoroutine
 * starts a wrapper that fires the start callback, runs the caller's enumerator, then fires the end
 * callback, and returns that wrapper so it can be stopped by reference.
 */
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.Utilities.CoroutineScheduler
{
    public class CoroutineGroup : MonoBehaviour
    {
        public IEnumerator RunCoroutine(IEnumerator enumerator, Action onStartCallback = null, Action onEndCallback = null)
        {
            IEnumerator routine = Run(enumerator, onStartCallback, onEndCallback);
            StartCoroutine(routine);

            return routine;
        }

        public void StopCoroutines(bool safeWait = false, System.Action callback = null)
        {
            UnityEngine.Debug.Log(">> StopAllCoroutines on groupName " + gameObject.name);
            StopAllCoroutines();

            // The waiting coroutine starts after StopAllCoroutines, so the stop does not cancel
            // it.
            if(safeWait) WaitAndRaiseCallback(new WaitForEndOfFrame(), callback);
            else SafeInvoke(callback);
        }

        void WaitAndRaiseCallback(YieldInstruction yieldInstruction, System.Action callback)
        {
            StartCoroutine(WaitAndCall(yieldInstruction, callback));
        }
        IEnumerator WaitAndCall(YieldInstruction yieldInstruction, System.Action callback)
        {
            yield return yieldInstruction;
            yield return null;

            SafeInvoke(callback);
        }

        IEnumerator Run(IEnumerator enumerator, Action onStartCallback = null, Action onEndCallback = null)
        {
            SafeInvoke(onStartCallback);

            // Unity runs a yielded enumerator as a nested coroutine, so the end callback follows
            // its completion and is skipped if the group is stopped first.
            yield return enumerator;

            SafeInvoke(onEndCallback);
        }

        void SafeInvoke(Action action)
        {
            if (action != null)
                action.Invoke();
        }
    }
}
