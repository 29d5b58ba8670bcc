/*
 * Public entry point for deferred calls: the static Execute builds one instance, which picks an
 * in-game-clock or system-timer implementation and forwards the IDeferredCall members to it. A
 * static dictionary, locked on itself, holds each pending call until it runs or is aborted. Any
 * failure during construction, such as an uninitialised scheduler, makes Execute return null
 * instead of throwing.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.Core.Async
{
    /// <summary>
    /// Calls an action once after a wait time, measured either by the system clock
    /// or by the in-game clock of the scheduler.
    /// </summary>
    public sealed class GenericDeferredCall : IDeferredCall
    {
        /// <summary>
        /// Used as a set; the bool values are never read.
        /// </summary>
        private static readonly Dictionary<GenericDeferredCall, bool> Calls =
            new Dictionary<GenericDeferredCall, bool>();

        private readonly BaseDeferredCall _timer;
        private readonly Action _action;

        public static IDeferredCall Execute(TimeSpan time, Action action, bool useIngameTimer = false,
            bool executeOnMainThread = true)
        {
            try
            {
                return new GenericDeferredCall(time, action, useIngameTimer, executeOnMainThread);
            }
            catch
            {
                return null;
            }
        }

        internal GenericDeferredCall(TimeSpan time, Action action, bool useIngameTimer, bool executeOnMainThread)
        {
            // Assigned before the timer exists, because a zero wait can call Execute from inside
            // the timer's constructor.
            _action = action;
            // The lock is reentrant on one thread, so an immediate Execute during construction can
            // take it again without deadlock.
            lock (Calls)
            {
                if (useIngameTimer)
                {
                    _timer = new ActiveAppDeferredCall(time, Execute, executeOnMainThread);
                }
                else
                {
                    _timer = new SystemDeferredCall(time, Execute, executeOnMainThread);
                }

                // A call that already ran during construction is never registered.
                if (_timer.IsComplete == false)
                {
                    Calls[this] = true;
                }
            }
        }


        private void Execute()
        {
            lock (Calls)
            {
                if (Calls.ContainsKey(this))
                {
                    Calls.Remove(this);
                }
            }

            // The action runs outside the lock, so it can start or abort other deferred calls
            // without holding it.
            _action();
        }

        public bool IsAborted
        {
            get { return _timer.IsAborted; }
        }

        public bool IsComplete
        {
            get { return _timer.IsComplete; }
        }

        public void Reset()
        {
            _timer.Reset();
        }

        public void Abort()
        {
            _timer.Abort();
            lock (Calls)
            {
                // Removing a call that is not registered does nothing.
                Calls.Remove(this);
            }
        }

        public void Reset(TimeSpan period)
        {
            _timer.Reset(period);
        }
    }

    public interface IDeferredCall
    {
        bool IsAborted { get; }
        bool IsComplete { get; }

        void Reset();
        void Reset(TimeSpan period);
        void Abort();
    }
}
