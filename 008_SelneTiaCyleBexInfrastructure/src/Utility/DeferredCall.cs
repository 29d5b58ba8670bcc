using System;
using System.Threading;

namespace SelneTia.CyleBex.Infrastructure.Utility {
    using Timer = System.Threading.Timer;
    /// <summary>
    /// This class is used to schedule a method call on the main update
    /// thread after a certain interval has passed.
    /// </summary>
    public class DeferredCall : IDisposable {
        
        #region Fields

        /// <summary>
        /// The action to call on the main thread
        /// </summary>
        private readonly Action _func;

        private readonly Timer _timer;

        /// <summary>
        /// Shared by every instance. It is set only through Initialise, which Factory calls.
        /// </summary>
        private static IScheduler _scheduler;

        #endregion

        /// <summary>
        /// Throws until Initialise has set the scheduler. A null action schedules nothing and is
        /// never run.
        /// </summary>
        public DeferredCall(TimeSpan time, Action action) {
            if(_scheduler == null) {
                throw new ApplicationException("Not initialized");
            }

            _func = action;

            if(_func != null) {
                // A zero delay skips the timer and queues the action on the scheduler at once.
                if(time != TimeSpan.Zero) {
                    _timer = new Timer(obj => {
                        // Stops the timer so it cannot fire again before the scheduler runs the
                        // action.
                        _timer.Change(-1, -1);
                        _scheduler.SubmitAction(Execute);
                    }, null, -1, -1);
                    _timer.Change((int)time.TotalMilliseconds, -1);
                } else {
                    _scheduler.SubmitAction(Execute);
                }
            }
        }

        #region Properties

        /// <summary>
        /// Gets whether or not the call has been aborted via the abort method.
        /// </summary>
        public bool IsAborted { get; private set; }

        /// <summary>
        /// Gets whether or not the call has been executed yet.
        /// </summary>
        public bool IsComplete { get; private set; }

        #endregion

        #region Public Methods

        internal static void Initialise(IScheduler scheduler) {
            _scheduler = scheduler;
        }

        /// <summary>
        /// Aborts the call, meaning that the delegate will not be called.
        /// </summary>
        public void Abort() {
            // Only stops the action from running. Any pending timer keeps going until Dispose is
            // called.
            IsAborted = true;
        }

        /// <summary>
        /// Gets invoked by the scheduler when the interval elapses.
        /// </summary>
        protected virtual void Execute() {
            // Abort can land after the action was queued, so the flag is checked again when it
            // runs.
            if(IsAborted) {
                return;
            }

            _func.Invoke();
            // Set only after the action returns. If the action throws, the call never counts as
            // complete.
            IsComplete = true;
        }

        /// <summary>
        /// Releases all resources used by this <see cref="DeferredCall"/> object.
        /// </summary>
        /// <remarks>
        /// Call <see cref="Dispose()"/> when you are finished using the <see cref="DeferredCall"/>. 
        /// The <see cref="Dispose()"/> method leaves the <see cref="DeferredCall"/> in an unusable state. 
        /// After calling <see cref="Dispose()"/>, you must release all references to the 
        /// <see cref="DeferredCall"/> so the garbage collector can reclaim the memory that the 
        /// <see cref="DeferredCall"/> was occupying.
        /// </remarks>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by this <see cref="DeferredCall"/>
        /// and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// True to release both managed and unmanaged resources; 
        /// false to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing) {
            if(disposing) {
                // Aborting first keeps an already queued action from running once the timer is
                // gone.
                Abort();
                if(_timer != null) {
                    _timer.Dispose();
                }
            }
        }
        #endregion
    }
}
