/*
 * Holds a scripted outcome for a promise: either an error, or up to three result values, plus an
 * optional channel tag. ApplyTo reports the error as a failure, or it calls the virtual Dispatch.
 * Each generic subclass overrides Dispatch to pass its stored values to a promise of matching
 * arity, and each constructor forwards the earlier values and the channel to its base.
 */
using System;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Infrastructure.Utility.Driver {
    public class ScriptedAsyncPayload<T, U, V> : ScriptedAsyncPayload<T, U> {
        protected V P3;

        public ScriptedAsyncPayload(T p1, U p2, V p3, string channel = null)
            : base(p1, p2, channel) {
            P3 = p3;
        }

        protected override void Dispatch<TPromise>(TPromise promise) {
            (promise as IPromise<T, U, V>).Dispatch(P1, P2, P3);
        }
    }

    public class ScriptedAsyncPayload<T, U> : ScriptedAsyncPayload<T> {
        protected U P2;

        public ScriptedAsyncPayload(T p1, U p2, string channel = null) : base(p1, channel) {
            P2 = p2;
        }

        protected override void Dispatch<TPromise>(TPromise promise) {
            (promise as IPromise<T, U>).Dispatch(P1, P2);
        }
    }

    public class ScriptedAsyncPayload<T> : ScriptedAsyncPayload {
        protected T P1;

        public ScriptedAsyncPayload(T p1, string channel = null)
            : base(channel) {
            P1 = p1;
        }

        protected override void Dispatch<TPromise>(TPromise promise) {
            (promise as IPromise<T>).Dispatch(P1);
        }
    }

    public class ScriptedAsyncPayload {
        public readonly string Channel;

        public ScriptedAsyncPayload(Exception error, string channel = null) {
            Error = error;
            Channel = channel;
        }

        /// <summary>
        /// Success payload: Error stays null, so IsSuccess is true.
        /// </summary>
        public ScriptedAsyncPayload(string channel = null) {
            Channel = channel;
        }

        public bool IsSuccess {
            get { return Error == null; }
        }

        public Exception Error { get; private set; }

        public void ApplyTo<TPromise>(TPromise promise)
            where TPromise : IBasePromise {
            // If the promise has the wrong arity, the as-cast yields null, and the resulting
            // exception is caught and reported as a failure. A throw from the promise's own
            // Dispatch is reported the same way.
            if(IsSuccess) {
                try {
                    Dispatch(promise);
                } catch(Exception e) {
                    promise.ReportFail(e);
                }
            } else {
                promise.ReportFail(Error);
            }
        }

        protected virtual void Dispatch<TPromise>(TPromise promise) where TPromise : IBasePromise {
            (promise as IPromise).Dispatch();
        }
    }
}
