/*
 * Maps exception keys to an Error and a callback, so a caller can turn a recognised failure into a
 * postable error with its callback attached. Keys use the dictionary's default equality for
 * TException.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.Framework.Mvp.Models.Messages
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
            // Adding a key again replaces both its error and its callback.
            _errorMap[exception] = error;
            _callbackMap[exception] = callback;
        }

        public bool IsHandledException(TException exception)
        {
            return _errorMap.ContainsKey(exception);
        }

        public TError GetErrorForException(TException exception)
        {
            // Throws KeyNotFoundException for a key that was never added; ProcessException checks
            // first.
            return _errorMap[exception];
        }

        public Action GetCallbackForException(TException exception)
        {
            return _callbackMap[exception];
        }

        public bool ProcessException(TException exception, out TError error)
        {
            if (exception != null && IsHandledException(exception))
            {
                error = GetErrorForException(exception);
                if (error != null)
                {
                    // Returns a clone carrying the callback, so the registered error never holds
                    // one itself. A null error registered for a key makes this return false.
                    error = error.WithCallBack(GetCallbackForException(exception)) as TError;
                    return true;
                }
            }

            error = default(TError);
            return false;
        }
    }
}
