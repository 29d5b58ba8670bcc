// Part of the UnityEngine stand-in (Unity engine): MonoBehaviour.Invoke and InvokeRepeating, called by name when their time comes.
using System.Collections.Generic;

namespace UnityEngine.Core
{
    internal static class Invocations
    {
        private sealed class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Rate;
            public bool Cancelled;
        }

        private static readonly List<Invocation> _pending = new List<Invocation>();

        internal static void Add(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            Invocation invocation = new Invocation();
            invocation.Owner = owner;
            invocation.Method = methodName;
            invocation.Due = Time.time + time;
            invocation.Rate = repeatRate;
            _pending.Add(invocation);
        }

        // All of the owner's invocations when methodName is null.
        internal static void Cancel(MonoBehaviour owner, string methodName)
        {
            foreach (Invocation invocation in _pending)
            {
                if (invocation.Owner == (object)owner && (methodName == null || invocation.Method == methodName))
                {
                    invocation.Cancelled = true;
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            foreach (Invocation invocation in _pending)
            {
                if (!invocation.Cancelled && invocation.Owner == (object)owner && invocation.Method == methodName)
                {
                    return true;
                }
            }
            return false;
        }

        internal static void Clear()
        {
            _pending.Clear();
        }

        internal static void Run()
        {
            _pending.RemoveAll(i => i.Cancelled || !Object.IsAlive(i.Owner));
            foreach (Invocation invocation in _pending.ToArray())
            {
                if (invocation.Cancelled || Time.time < invocation.Due || !Object.IsAlive(invocation.Owner))
                {
                    continue;
                }
                if (invocation.Rate > 0f)
                {
                    invocation.Due += invocation.Rate;
                }
                else
                {
                    invocation.Cancelled = true;
                }
                // A method name the owner lacks is skipped silently here, while Unity logs an
                // error that the invoked method couldn't be called.
                Messages.Call(invocation.Owner, invocation.Method);
            }
        }
    }
}
