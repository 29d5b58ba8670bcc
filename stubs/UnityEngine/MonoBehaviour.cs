// Stand-in for UnityEngine.MonoBehaviour (Unity engine): a script whose messages (Awake, Start, Update...) the frame loop of UnityEngine.Core.Engine calls by name, with coroutines and Invoke.
using System.Collections;
using UnityEngine.Core;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Where the script stands in its life: Awake called, Start called, OnEnable called (and no OnDisable since).
        internal bool _awoken;
        internal bool _started;
        internal bool _isEnabled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return Coroutines.Start(this, Messages.Call(this, methodName) as IEnumerator, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.Stop(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(this, routine);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.Stop(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        public void Invoke(string methodName, float time)
        {
            Invocations.Add(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Invocations.Add(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Invocations.Cancel(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Invocations.Cancel(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Invocations.IsInvoking(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
