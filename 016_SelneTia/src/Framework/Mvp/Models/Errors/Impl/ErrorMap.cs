/*
 * Maps exception keys to an error and a callback, kept in two dictionaries that AddHandledError
 * always fills together. It then turns a key into a copy of its error that carries that callback.
 * Adding the same key again overwrites both entries.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.Framework.Mvp.Models.Errors.Impl
{
    public class ErrorMap<TException, TError> where TError : Error
    {
        private Dictionary<TException, TError> _errorMap = new Dictionary<TException, TError>();
        private Dictionary<TException, Action> _callbackMap = new Dictionary<TException, Action>();

        public ErrorMap()
        {
        }

        public void AddHandledError(TException exception, TError error, Action callback)
        {
            _errorMap[exception] = error;
            _callbackMap[exception] = callback;
        }

        public bool IsHandledException(TException exception)
        {
            return _errorMap.ContainsKey(exception);
        }

        public TError GetErrorForException(TException exception)
        {
            // Throws KeyNotFoundException for a key that was never added; check IsHandledException
            // first, as ProcessException does.
            return _errorMap[exception];
        }

        public Action GetCallbackForException(TException exception)
        {
            return _callbackMap[exception];
        }

        /// <summary>
        /// A mapped key gives a copy of its error carrying its callback; a null or unmapped key
        /// gives false and no error.
        /// </summary>
        public bool ProcessException(TException exception, out TError error)
        {
            if (exception != null && IsHandledException(exception))
            {
                error = GetErrorForException(exception);
                // A key mapped to a null error falls through to the false result.
                if (error != null)
                {
                    // WithCallBack returns a new object, so the mapped error never gains the
                    // callback, and each call produces a fresh copy.
                    error = error.WithCallBack(GetCallbackForException(exception)) as TError;
                    return true;
                }
            }

            error = default(TError);
            return false;
        }
    }
}
