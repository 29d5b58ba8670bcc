// Part of the UnityEngine stand-in (Unity engine): runs the coroutines of MonoBehaviours over the frames of UnityEngine.Core.Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Core
{
    internal static class Coroutines
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();

        // Runs the routine up to its first yield now, as Unity does.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started: the routine is null.");
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError(string.Format("Coroutine couldn't be started because the the game object '{0}' is inactive!", owner.name));
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine, methodName);
            _running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine coroutine in _running)
            {
                if (coroutine._owner == (object)owner && coroutine._routine == routine)
                {
                    coroutine._done = true;
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine coroutine)
        {
            if (coroutine != null && coroutine._owner == (object)owner)
            {
                coroutine._done = true;
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine coroutine in _running)
            {
                if (coroutine._owner == (object)owner && coroutine._methodName == methodName)
                {
                    coroutine._done = true;
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in _running)
            {
                if (coroutine._owner == (object)owner)
                {
                    coroutine._done = true;
                }
            }
        }

        internal static void Clear()
        {
            _running.Clear();
        }

        // Resumes every coroutine whose wait is over: after Update, or at the end of the frame
        // for those waiting on WaitForEndOfFrame.
        internal static void Resume(bool endOfFrame)
        {
            _running.RemoveAll(c => c._done);
            foreach (Coroutine coroutine in _running.ToArray())
            {
                if (coroutine._done || (coroutine._waitFor is WaitForEndOfFrame) != endOfFrame)
                {
                    continue;
                }
                if (endOfFrame ? coroutine._waitFrame <= Time.frameCount : IsReady(coroutine))
                {
                    Step(coroutine);
                }
            }
        }

        private static bool IsReady(Coroutine coroutine)
        {
            object wait = coroutine._waitFor;
            AsyncOperation operation = wait as AsyncOperation;
            if (operation != null)
            {
                return operation.isDone;
            }
            Coroutine other = wait as Coroutine;
            if (other != null)
            {
                return other._done;
            }
            if (Time.frameCount <= coroutine._waitFrame)
            {
                return false;
            }
            // Any other yielded object, null included, waits until a later frame and resumes after
            // Update. In Unity, a yielded WaitForFixedUpdate resumes after the physics step
            // instead.
            return !(wait is WaitForSeconds) || Time.time >= coroutine._resumeAt;
        }

        private static void Step(Coroutine coroutine)
        {
            while (!coroutine._done)
            {
                if (!Object.IsAlive(coroutine._owner))
                {
                    coroutine._done = true;
                    return;
                }
                IEnumerator top = coroutine._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, coroutine._owner);
                    coroutine._done = true;
                    return;
                }
                if (coroutine._done)
                {
                    return;
                }
                if (!moved)
                {
                    coroutine._stack.Pop();
                    if (coroutine._stack.Count == 0)
                    {
                        coroutine._done = true;
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    coroutine._stack.Push(nested);
                    continue;
                }
                coroutine._waitFor = current;
                coroutine._waitFrame = Time.frameCount;
                WaitForSeconds seconds = current as WaitForSeconds;
                coroutine._resumeAt = seconds == null ? 0f : Time.time + seconds._seconds;
                return;
            }
        }
    }
}
