/*
 * Invokes delegates of zero to four arguments inside a try, routing any exception to a callback
 * instead of letting it escape. Every overload has the same shape. An exception thrown by
 * onException itself is not caught.
 */
namespace SelneTia.CyleBex.Core.Promises.Impl
{
    using System;

    internal static class ActionExtensions
    {
        /// <summary>
        /// A null action throws NullReferenceException inside the try, and onException receives it
        /// like any other failure.
        /// </summary>
        public static void SafeInvoke<T>(this Action<T> action, T p1, Action<Exception> onException)
        {
            try
            {
                action(p1);
            }
            catch (Exception exception)
            {
                // With no onException the exception is swallowed.
                onException?.Invoke(exception);
            }
        }

        public static void SafeInvoke<T, U>(this Action<T, U> action, T p1, U p2, Action<Exception> onException)
        {
            try
            {
                action(p1, p2);
            }
            catch (Exception exception)
            {
                onException?.Invoke(exception);
            }
        }

        public static void SafeInvoke<T, U, V>(this Action<T, U, V> action, T p1, U p2, V p3,
            Action<Exception> onException)
        {
            try
            {
                action(p1, p2, p3);
            }
            catch (Exception exception)
            {
                onException?.Invoke(exception);
            }
        }

        public static void SafeInvoke<T, U, V, W>(this Action<T, U, V, W> action, T p1, U p2, V p3, W p4,
            Action<Exception> onException)
        {
            try
            {
                action(p1, p2, p3, p4);
            }
            catch (Exception exception)
            {
                onException?.Invoke(exception);
            }
        }

        public static void SafeInvoke(this Action action, Action<Exception> onException)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                onException?.Invoke(exception);
            }
        }
    }
}
