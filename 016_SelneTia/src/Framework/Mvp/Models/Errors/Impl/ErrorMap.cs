using System;
using System.Collections.Generic;

namespace SelneTia.Framework.Mvp.Models.Errors.Impl
{
    /// <summary>
    /// Maps an exception key to an error and a callback. Adding the same key again replaces both.
    /// </summary>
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

        /// <summary>
        /// Throws KeyNotFoundException for a key that is not mapped; check IsHandledException
        /// first.
        /// </summary>
        public TError GetErrorForException(TException exception)
        {
            return _errorMap[exception];
        }

        public Action GetCallbackForException(TException exception)
        {
            return _callbackMap[exception];
        }
    }
}
