using System;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Infrastructure.Jobs
{
    /// <summary>
    /// Promise that dispatches once every Add has been matched by a Release, checked one deferred
    /// tick later.
    /// </summary>
    public class CoroutineBatch : Promise
    {
        private bool _isTransacted;
        private int _counter;
        private SystemDeferredCall _callback;

        public void Add()
        {
            // Adding to a batch that has already dispatched would never be reported, so it throws.
            if(Resolved)
                throw new InvalidOperationException("Already resolved");
            _counter++;
        }

        public void Release()
        {
            _counter--;
            // Inside Begin/End the counter cannot reach zero, because Begin holds one count that
            // End releases.
            // A one-tick wait runs the check from the timer, so it reaches the main thread on a
            // later frame rather than at once.
            if (_counter == 0 && !_isTransacted)
                _callback = new SystemDeferredCall(TimeSpan.FromTicks(1), () =>
                {
                    // Re-checked on the deferred call, so an Add in the same tick keeps the batch
                    // open.
                    if(_counter == 0)
                        Dispatch();
                });
        }

        /// <summary>
        /// Holds the batch open while work is queued, so early Releases cannot complete it.
        /// </summary>
        public void Begin()
        {
            if(_isTransacted)
                throw new InvalidOperationException("Double call");
            Add();
            _isTransacted = true;
        }

        public void End()
        {
            if(!_isTransacted)
                throw new InvalidOperationException("Not in transaction");
            // Cleared before Release so the final Release can schedule the dispatch.
            _isTransacted = false;
            Release();
        }
    }
}
