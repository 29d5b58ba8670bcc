/*
 * Holds the shared state and firing logic for one-shot deferred actions; subclasses supply the
 * timing and call OnTimeout when the wait ends. One static scheduler, set through Initialise
 * before instances are built, serves every instance and moves the action to the main thread.
 * IsAborted and IsComplete gate the action so it runs at most once per Reset.
 */
using System;

namespace SelneTia.CyleBex.Core.Async
{
    public abstract class BaseDeferredCall : IDeferredCall, IDisposable
    {
        /// <summary>
        /// Shared by all instances; building one with executeOnMainThread true throws until
        /// Initialise has set it.
        /// </summary>
        protected static IScheduler Scheduler;
        protected readonly TimeSpan BaseTimeout;
        private readonly bool _executeOnMainThread;
        private readonly Action _func;

        public static void Initialise(IScheduler scheduler)
        {
            Scheduler = scheduler;
        }

        protected BaseDeferredCall(TimeSpan baseTimeout, Action action, bool executeOnMainThread)
        {
            if (Scheduler == null && executeOnMainThread)
            {
                throw new ApplicationException("Scheduler Not Initialized");
            }
            BaseTimeout = baseTimeout;
            _func = action;
            _executeOnMainThread = executeOnMainThread;
        }

        public bool IsAborted { get; private set; }
        public bool IsComplete { get; private set; }

        public virtual void Reset(TimeSpan timeout)
        {
            IsAborted = false;
            IsComplete = false;
        }

        protected void OnTimeout()
        {
            if (IsAborted || IsComplete)
            {
                return;
            }

            // A timeout off the main thread is queued to the scheduler; Execute checks the flags
            // again because Abort may land before the queued call runs.
            if (_executeOnMainThread && !Scheduler.IsMainThread)
            {
                Scheduler.SubmitAction(Execute);
            }
            else
            {
                Execute();
            }
        }

        private void Execute()
        {
            if (IsAborted || IsComplete)
            {
                return;
            }
            // Marked complete before the action runs, so a re-entrant timeout does nothing and an
            // exception from the action still leaves it complete.
            IsComplete = true;
            _func();
        }

        public void Reset()
        {
            Reset(BaseTimeout);
        }

        /// <summary>
        /// Has no effect once the action has run; Reset clears both flags again.
        /// </summary>
        public void Abort()
        {
            //it is complete (no way to tell if already aborted)
            if (IsComplete)
            {
                return;
            }

            if (!IsAborted)
            {
                IsAborted = true;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Abort();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
