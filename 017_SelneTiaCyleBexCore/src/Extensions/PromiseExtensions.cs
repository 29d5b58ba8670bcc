using System;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Core.Extensions
{
    /// <summary>
    /// Listeners that name their types: Then with the promised type, Fail with the exception type
    /// it handles.
    /// </summary>
    public static class PromiseExtensions
    {
        public static IPromise<T> Then<T>(this IPromise<T> promise, Action<T> callback)
        {
            return promise.Then(callback);
        }

        /// <summary>
        /// The callback hears only failures of type TException; other failures pass it by.
        /// </summary>
        public static IBasePromise Fail<TException>(this IBasePromise promise, Action<TException> callback) where TException : Exception
        {
            return promise.Fail(exception =>
            {
                var typed = exception as TException;
                if (typed != null)
                {
                    callback(typed);
                }
            });
        }
    }
}
