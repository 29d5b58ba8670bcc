/*
 * Null-safe helpers for delegates. AddUnique appends a handler to a delegate field only once. The
 * Call overloads invoke an Action or Func only when it is not null, so callers can fire optional
 * callbacks without checking first.
 */
using System;
using System.Linq;

namespace SelneTia.JalraTo.Core.Extensions.CSharp
{
    public static class ActionAndFuncExtensions
    {
        /// <summary>
        /// Skips a null callback and any callback already in the invocation list, so the same
        /// handler is not added twice. The delegate is passed by reference, so the caller's field
        /// gains the callback.
        /// </summary>
        public static void AddUnique(ref Action action, Action callback)
        {
            if (callback == null) return;
            if (action != null)
            {
                // Invocation-list membership uses delegate equality, so only an entry with the
                // same target and method counts as already present.
                bool callbackExists = action.GetInvocationList().Contains(callback);
                if (callbackExists)
                {
                    return;
                }
            }
            action += callback;
        }

        public static void Call(this Action action)
        {
            if (action != null) action();
        }

        public static void Call<T>(this Action<T> action, T t)
        {
            if (action != null) action(t);
        }

        public static void Call<T1, T2>(this Action<T1, T2> action, T1 t1, T2 t2)
        {
            if (action != null) action(t1, t2);
        }

        public static void Call<T1,T2,T3>(this Action<T1, T2, T3> action, T1 t1, T2 t2, T3 t3)
        {
            if (action != null) action(t1, t2, t3);
        }

        /// <summary>
        /// For a null Func the result is the caller's fallback r, which defaults to default(R) such
        /// as 0, false or null; for a multicast Func only the last handler's return value comes
        /// back.
        /// </summary>
        public static R Call<R>(this Func<R> func, R r = default(R))
        {
            return func == null ? r : func();
        }

        public static R Call<T, R>(this Func<T, R> func, T t, R r = default(R))
        {
            return func == null ? r : func(t);
        }


        public static R Call<T1, T2, R>(this Func<T1, T2, R> func, T1 t1, T2 t2, R r = default(R))
        {
            return func == null ? r : func(t1, t2);
        }

        public static R Call<T1, T2, T3, R>(this Func<T1, T2, T3, R> func, T1 t1, T2 t2, T3 t3, R r = default(R))
        {
            return func == null ? r : func(t1, t2, t3);
        }

    }
}
