/*
 * Runs an action once after a delay, and the caller needs to keep no reference. Each pending call
 * is held in a static dictionary until the overridden Execute removes it, runs the action and
 * disposes the timer.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.Infrastructure.Utility {
    public sealed class StaticDeferredCall : DeferredCall {
        private StaticDeferredCall(TimeSpan time, Action action) : base(time, action) { }

        private static readonly Dictionary<StaticDeferredCall, bool> _calls = new Dictionary<StaticDeferredCall, bool>();
        public static void Execute(TimeSpan time, Action action) {
            var call = new StaticDeferredCall(time, action);
            // A call that has already completed, such as a zero-delay call the scheduler ran
            // inline, is not registered.
            if(call.IsComplete || call.IsAborted) {
                return;
            }
            
            lock(_calls) {
                _calls[call] = true;
            }
        }

        protected override void Execute() {
            lock(_calls) {
                if(_calls.ContainsKey(this)) {
                    _calls.Remove(this);
                }
            }

            base.Execute();
            Dispose();
        }
    }
}
