/*
 * Counts outstanding work items and dispatches itself as a promise once the count falls back to
 * zero. Add and Release track items. Begin and End bracket a transaction that holds one extra
 * count and blocks dispatch until End. Dispatch is deferred through DeferredCall, so the scheduler
 * must be initialised first.
 */
using System;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Infrastructure.Utility {
    public class CoroutineBatch : Promise {

        private bool _isTransacted;
        private int _counter;
        private DeferredCall _callback;
        public CoroutineBatch() {
        }

        public void Add() {
            if(Resolved) {
                throw new InvalidOperationException("Already resolved");
            }

            _counter++;
        }

        public void Release() {
            _counter--;
            if(_counter == 0 && !_isTransacted) {
                _callback = new DeferredCall(TimeSpan.Zero, () =>
                {
                    // The count is checked again because an Add made after scheduling but before
                    // this runs cancels the dispatch.
                    if(_counter == 0) {
                        Dispatch();
                    }
                });
            }
        }

        public void Begin() {
            if(_isTransacted) {
                throw new InvalidOperationException("Double call");
            }

            Add();
            _isTransacted = true;
        }

        public void End() {
            if(!_isTransacted) {
                throw new InvalidOperationException("Not in transaction");
            }

            _isTransacted = false;
            Release();
        }
    }
}
