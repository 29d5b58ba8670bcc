namespace SelneTia.CyleBex.Core.Promises
{
    using System;
    using System.Collections.Generic;
    using Impl;

    /// <summary>
    /// State and listeners shared by the promises of every arity. A promise settles once: the
    /// first Dispatch or ReportFail wins and later ones are ignored. Listeners run in the order
    /// they were added; one added after the promise has settled runs at once if it applies.
    /// </summary>
    public abstract class BasePromise : IBasePromise
    {
        public enum PromiseState
        {
            Pending,
            Resolved,
            Rejected,

            // Names that older callers use for the same states.
            INITIAL = Pending,
            Running = Pending,
            Failed = Rejected,
            FAILED = Rejected,
        }

        /// <summary>
        /// Raised with any exception thrown by a listener. The exception goes no further, so the
        /// other listeners still run; without a handler it is swallowed.
        /// </summary>
        public static event Action<Exception> OnCallbackException;

        private readonly List<Listener> _listeners = new List<Listener>();
        // Sockets and timers settle promises on their own threads: the state change and the adding
        // of a listener are taken under this lock, so no listener is lost between the two.
        private readonly object _sync = new object();
        private Exception _exception;

        protected BasePromise()
        {
            State = PromiseState.Pending;
        }

        public PromiseState State { get; private set; }

        public bool Resolved
        {
            get { return State == PromiseState.Resolved; }
        }

        public bool CanBeAborted
        {
            get { return State == PromiseState.Pending; }
        }

        public void ReportFail(Exception exception)
        {
            lock (_sync)
            {
                if (State != PromiseState.Pending)
                {
                    return;
                }

                _exception = exception;
                State = PromiseState.Rejected;
            }
            NotifySettled();
        }

        public void ReportProgress(float progress)
        {
            if (State != PromiseState.Pending)
            {
                return;
            }

            // Counted each time, so a listener that removes all listeners stops the rest.
            for (var i = 0; i < _listeners.Count; i++)
            {
                var callback = _listeners[i].Progress;
                if (callback != null)
                {
                    callback.SafeInvoke(progress, ReportCallbackException);
                }
            }
        }

        /// <summary>
        /// Fails a pending promise with an OperationAbortedException; a settled one is left as it is.
        /// </summary>
        public void Abort()
        {
            if (State == PromiseState.Pending)
            {
                ReportFail(new OperationAbortedException("The promise was aborted", null));
            }
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        IBasePromise IBasePromise.Fail(Action<Exception> callback)
        {
            AddFail(callback);
            return this;
        }

        IBasePromise IBasePromise.Progress(Action<float> callback)
        {
            AddProgress(callback);
            return this;
        }

        IBasePromise IBasePromise.Finally(Action callback)
        {
            AddFinally(callback);
            return this;
        }

        /// <summary>
        /// Called by the subclasses once they hold the values they resolve with.
        /// </summary>
        protected void SetResolved()
        {
            lock (_sync)
            {
                if (State != PromiseState.Pending)
                {
                    return;
                }

                State = PromiseState.Resolved;
            }
            NotifySettled();
        }

        protected void AddThen(Action callback, Delegate key = null)
        {
            Add(new Listener(callback, null, null, key ?? callback));
        }

        protected void AddFail(Action<Exception> callback)
        {
            Add(new Listener(null, callback, null, callback));
        }

        protected void AddProgress(Action<float> callback)
        {
            Add(new Listener(null, null, callback, callback));
        }

        /// <summary>
        /// Drops the pending listeners that were added with this callback.
        /// </summary>
        protected void Remove(Delegate callback)
        {
            lock (_sync)
            {
                _listeners.RemoveAll(listener => Equals(listener.Key, callback));
            }
        }

        protected void AddFinally(Action callback)
        {
            Add(new Listener(callback, exception => callback(), null));
        }

        private void Add(Listener listener)
        {
            lock (_sync)
            {
                if (State == PromiseState.Pending)
                {
                    _listeners.Add(listener);
                    return;
                }
            }
            Notify(listener);
        }

        private void NotifySettled()
        {
            // Taken out before they run (a settled promise has no further use for them), so a
            // listener that removes others (a bundle's download handler leaving its outcome)
            // moves none of the rest out of its turn.
            Listener[] listeners;
            lock (_sync)
            {
                listeners = _listeners.ToArray();
                _listeners.Clear();
            }
            foreach (var listener in listeners)
            {
                Notify(listener);
            }
        }

        private void Notify(Listener listener)
        {
            if (State == PromiseState.Resolved && listener.Resolved != null)
            {
                listener.Resolved.SafeInvoke(ReportCallbackException);
            }
            else if (State == PromiseState.Rejected && listener.Failed != null)
            {
                listener.Failed.SafeInvoke(_exception, ReportCallbackException);
            }
        }

        private static void ReportCallbackException(Exception exception)
        {
            var handler = OnCallbackException;
            if (handler != null)
            {
                handler(exception);
            }
        }

        private struct Listener
        {
            public readonly Action Resolved;
            public readonly Action<Exception> Failed;
            public readonly Action<float> Progress;
            public readonly Delegate Key;

            public Listener(Action resolved, Action<Exception> failed, Action<float> progress, Delegate key = null)
            {
                Resolved = resolved;
                Failed = failed;
                Progress = progress;
                Key = key;
            }
        }
    }
}
