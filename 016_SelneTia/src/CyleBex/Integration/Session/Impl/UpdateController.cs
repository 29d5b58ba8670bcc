/*
 * Runs promise-returning delegates one at a time and triggers them by timer. Each job gets a
 * handle from a counter. Ready jobs wait in a FIFO queue, and ExecuteNext starts the next one only
 * when the running promise settles, through Finally. Timed jobs keep an IDeferredCall in
 * _schedulers under their handle; when it fires it queues the delegate and, for recurring jobs,
 * resets itself. Unschedule removes a handle from the queue, from the timer map and, if it is
 * running, from _current. The next Enqueue then restarts execution.
 */
using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Async;
using System.Linq;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Types;
using Tuple = SelneTia.CyleBex.Core.Types.Tuple;

namespace SelneTia.CyleBex.Integration.Session.Impl
{
    internal class UpdateController : IUpdateController
    {
        /// <summary>
        /// Static, so handles are unique across all instances in the process.
        /// </summary>
        private static uint _uuid;
        private readonly IDictionary<uint, IDeferredCall> _schedulers = new Dictionary<uint, IDeferredCall>();

        /// <summary>
        /// Handle and promise of the running delegate. Null means idle, which lets Enqueue start
        /// execution at once.
        /// </summary>
        private ITuple<uint, IBasePromise> _current;
        private Queue<ITuple<uint, Func<IBasePromise>>> _delegateQueue = new Queue<ITuple<uint, Func<IBasePromise>>>();

        public UpdateController()
        {
        }

        /// <summary>
        /// The timer fires once after the delay and queues the delegate; recurring is false, so
        /// there is no reset.
        /// </summary>
        public uint ScheduleOnce(TimeSpan delay, Func<IBasePromise> del)
        {
            var handle = CreateHandle();

            ScheduleNext(handle, delay, del, false);

            return handle;
        }

        public uint ScheduleOnce(Func<IBasePromise> del)
        {
            var handle = CreateHandle();

            Enqueue(handle, del);

            return handle;
        }

        public uint Schedule(TimeSpan period, Func<IBasePromise> del, bool startImmediately = true)
        {
            var handle = CreateHandle();

            // The first run goes through the queue, and the timer is created only after its
            // promise settles. With a 30s period and a 2s first call, the second run is queued
            // about 32s after the start.
            if (startImmediately)
                Enqueue(handle, () => del().Finally(() => ScheduleNext(handle, period, del)));
            else
                ScheduleNext(handle, period, del);

            return handle;
        }

        public void Unschedule(uint handle)
        {
            // Detaching listeners drops the running call's Finally continuations. That includes
            // ExecuteNext and, for a first immediate run, the ScheduleNext that would create its
            // timer.
            if (_current != null && _current.Item1 == handle)
            {
                _current.Item2.RemoveAllListeners();
                _current = null;
            }
            
            lock (_schedulers)
            {
                // The queue is rebuilt without this handle's entries, because Queue offers no
                // removal by key.
                _delegateQueue = new Queue<ITuple<uint, Func<IBasePromise>>>(_delegateQueue.Where(arg => arg.Item1 != handle));

                IDeferredCall scheduler;
                if (_schedulers.TryGetValue(handle, out scheduler))
                {
                    scheduler.Abort();
                    _schedulers.Remove(handle);
                }
            }
        }

        public void Reschedule(uint handle, TimeSpan period)
        {
            lock (_schedulers)
            {
                IDeferredCall scheduler;
                if (_schedulers.TryGetValue(handle, out scheduler))
                    scheduler.Reset(period);
            }
        }

        public bool IsEnqueued(uint handle)
        {
            // True only while a timer exists for the handle; a job that is only queued or running
            // gives false.
            return _schedulers.ContainsKey(handle);
        }

        public void UnscheduleAll()
        {
            // The running call is detached only if it belongs to a timed job. A running one-off
            // keeps going, and its Finally later calls ExecuteNext on the cleared queue.
            if (_current != null && _schedulers.ContainsKey(_current.Item1))
            {
                _current.Item2.RemoveAllListeners();
                _current = null;
            }

            lock (_delegateQueue)
            {
                _delegateQueue.Clear();
            }
            
            lock (_schedulers)
            {
                foreach (var k in _schedulers.Keys)
                    _schedulers[k].Abort();

                _schedulers.Clear();
            }
        }

        private uint CreateHandle()
        {
            return _uuid++;
        }

        private void Enqueue(uint handle, Func<IBasePromise> del)
        {
            lock (_delegateQueue)
            {
                // A handle already waiting is not queued twice. A timer that fires while its last
                // run is still queued therefore adds no second run.
                if (_delegateQueue.All(arg => arg.Item1 != handle))
                    _delegateQueue.Enqueue(Tuple.Create(handle, del));
            }

            // When a call is running, its Finally will pick up this entry instead.
            if (_current == null)
                ExecuteNext();
        }
        
        private void ExecuteNext()
        {
            lock (_delegateQueue)
            {
                if (_delegateQueue.Count > 0)
                {
                    var pair = _delegateQueue.Dequeue();
                    var handle = pair.Item1;
                    var del = pair.Item2;

                    // Finally chains the next dequeue onto completion, whether the call succeeds
                    // or fails, so the queue drains one call at a time.
                    _current = Tuple.Create(handle, del().Finally(() => ExecuteNext()));
                }
                else
                {
                    _current = null;
                }
            }
        }

        private void ScheduleNext(uint handle, TimeSpan period, Func<IBasePromise> del, bool recurring = true)
        {
            lock (_schedulers)
            {
                _schedulers[handle] = CreateScheduler(period, () =>
                {
                    lock (_schedulers)
                    {
                        // Re-checked under the lock because Unschedule may remove the handle after
                        // the timer has fired.
                        if (_schedulers.ContainsKey(handle))
                        {
                            Enqueue(handle, del);

                            // Reset with no argument restarts the same period. One-off timers stay
                            // in the map after they fire.
                            if (recurring)
                                _schedulers[handle].Reset();
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply another deferred-call implementation.
        /// </summary>
        protected internal virtual IDeferredCall CreateScheduler(TimeSpan period, Action del)
        {
            return new SystemDeferredCall(period, del);
        }
    }
}
