/*
 * Runs coroutines on this component so they can be stopped together, wrapping each one in optional
 * start and end callbacks. StopCoroutines stops every coroutine started on this MonoBehaviour. It
 * then invokes its callback either at once or after the end of the frame plus one more frame.
 */
using UnityEngine;
using System.Collections;

namespace SelneTia.JalraTo.Utilities
{
    public class CoroutineGroup : MonoBehaviour
    {
        public void RunCoroutine(IEnumerator enumerator, System.Action onStartCallback = null, System.Action onEndCallback = null)
        {
            StartCoroutine(Run(enumerator, onStartCallback, onEndCallback));
        }

        public void StopCoroutines(bool safeWait = false, System.Action callback = null)
        {
            Debug.Log(">> StopAllCoroutines on groupName " + gameObject.name);
            StopAllCoroutines();

            if (safeWait == true)
            {
                // The wait coroutine is started after StopAllCoroutines, so that call does not
                // cancel it.
                WaitAndRaiseCallback(new WaitForEndOfFrame(), callback);
            }
            else
            {
                SafeInvoke(callback);
            }
        }

        private void WaitAndRaiseCallback(YieldInstruction yieldInstruction, System.Action callback)
        {
            StartCoroutine(WaitAndCall(yieldInstruction, callback));
        }

        private IEnumerator WaitAndCall(YieldInstruction yieldInstruction, System.Action callback)
        {
            yield return yieldInstruction;
            yield return null; // yield twice to be safe
            SafeInvoke(callback);
        }

        #region private section

        private IEnumerator Run(IEnumerator enumerator, System.Action onStartCallback = null, System.Action onEndCallback = null)
        {
            SafeInvoke(onStartCallback);

            // Yielding the nested enumerator makes Unity run it to the end before the end
            // callback. A group that is stopped first never calls onEndCallback.
            yield return enumerator;

            SafeInvoke(onEndCallback);
        }

        private void SafeInvoke(System.Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        #endregion
    }
}
