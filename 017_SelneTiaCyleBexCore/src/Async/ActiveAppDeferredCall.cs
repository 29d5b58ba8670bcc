/*
 * Runs an action once after a wait measured on the scheduler's GameClock rather than wall time:
 * each clock event subtracts its delta in seconds from the remaining time. The handler is
 * subscribed while a countdown is pending and removed when it fires or on disposal, and the base
 * class decides whether and where the action runs.
 */
using System;

namespace SelneTia.CyleBex.Core.Async
{
    public class ActiveAppDeferredCall : BaseDeferredCall
    {
        private TimeSpan _timeout;
        /// <summary>
        /// Records that the handler has unsubscribed after firing, so Reset subscribes again only
        /// then and never twice.
        /// </summary>
        private bool _fired;

        public ActiveAppDeferredCall(TimeSpan time, Action action, bool executeOnMainThread = true) : base(time, action, executeOnMainThread)
        {
            if (Scheduler == null)
            {
                throw new ApplicationException("Scheduler Not Initialized");
            }
            Reset();
            Scheduler.GameClock += SchedulerOnGameClock;
        }

        public override void Reset(TimeSpan timeout)
        {
            base.Reset(timeout);
            _timeout = timeout;
            if (_fired)
            {
                _fired = false;
                Scheduler.GameClock += SchedulerOnGameClock;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Scheduler.GameClock -= SchedulerOnGameClock;
            }

            base.Dispose(disposing);
        }

        private void SchedulerOnGameClock(float delta)
        {
            _timeout = _timeout.Subtract(TimeSpan.FromSeconds(delta));
            // Fires only when strictly below zero: with 1 second and deltas of 0.5, the second
            // tick leaves exactly zero and the third fires.
            if (_timeout.Ticks < 0)
            {
                // Fires once and then unsubscribes from the clock; unsubscribed before the action
                // runs, so a Reset from the action subscribes it again.
                Scheduler.GameClock -= SchedulerOnGameClock;
                _fired = true;
                OnTimeout();
            }
        }
    }
}
