/*
 * Runs an action once after a wall-clock wait using a System.Threading.Timer, whose callback
 * arrives on a thread-pool thread and hands off to the base class's OnTimeout. A zero wait skips
 * the timer and fires at once on the calling thread, even from the constructor.
 */
using System;
using System.Threading;

namespace SelneTia.CyleBex.Core.Async
{
    using Timer = System.Threading.Timer;
    public class SystemDeferredCall : BaseDeferredCall
    {
        private Timer _timer;

        public SystemDeferredCall(TimeSpan time, Action action, bool executeOnMainThread = true) : base(time, action, executeOnMainThread)
        {
            Reset();
        }

        public override void Reset(TimeSpan timeout)
        {
            base.Reset(timeout);
            if (timeout != TimeSpan.Zero)
            {
                if (_timer != null)
                {
                    // Rearms the existing timer; the cast truncates, so a 1.9 ms wait becomes 1
                    // ms.
                    _timer.Change((long) timeout.TotalMilliseconds, Timeout.Infinite);
                }
                else
                {
                    // Created disarmed and armed afterwards, so _timer is assigned before the
                    // callback, which reads it, can run.
                    _timer = new Timer(
                        obj =>
                        {
                            _timer.Change(Timeout.Infinite, Timeout.Infinite);
                            OnTimeout();
                        },
                        null,
                        Timeout.Infinite,
                        Timeout.Infinite
                        );
                    _timer.Change((long) timeout.TotalMilliseconds, Timeout.Infinite);
                }
            }
            else
            {
                OnTimeout();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _timer != null)
            {
                _timer.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
