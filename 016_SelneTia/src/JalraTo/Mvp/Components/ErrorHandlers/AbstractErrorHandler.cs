/*
 * Base for handlers that claim a log message when it contains any of the subclass's listed
 * substrings. Evaluate calls Reset, then searches ValidErrorMessages; on the first match it calls
 * HandleError and returns true.
 */
using System;
using System.Collections.Generic;
using SelneTia.Framework.Mvp.Models.Errors;

namespace SelneTia.JalraTo.Mvp.Components.ErrorHandlers
{
    public abstract class AbstractErrorHandler : IErrorHandler
    {
        protected readonly Action<Error, bool> ThrowErrorAction;

        /// <summary>
        /// This is null by default, so subclasses that pass nothing must not call ThrowErrorAction.
        /// </summary>
        protected AbstractErrorHandler(Action<Error, bool> throwErrorAction = null)
        {
            ThrowErrorAction = throwErrorAction;
        }

        protected virtual void Reset()
        {
        }

        protected abstract IList<string> ValidErrorMessages { get; }

        protected abstract void HandleError(string error);

        public bool Evaluate(string error)
        {
            // Reset runs on every call, matched or not, so a subclass can clear state left over
            // from the previous message.
            Reset();
            if (IsErrorInList(error, ValidErrorMessages))
            {
                HandleError(error);
                return true;
            }

            return false;
        }

        private bool IsErrorInList(string logMessage, IList<string> list)
        {
            foreach (var applicationErrorToIgnore in list)
            {
                // An ordinal, case-sensitive substring test. An empty list never matches.
                if (logMessage.Contains(applicationErrorToIgnore))
                {
                    return true;
                } 
            }

            return false;
        }
    }
}
