/*
 * Wraps one queued server call: its payload, its event type and a callback that performs the call.
 * The Promise is created in the constructor, so the queue and callers can subscribe before
 * SendEventToServer runs. Sending invokes the callback with the event itself and forwards its
 * success or failure to that Promise. The two-type form also carries a typed Result for calls that
 * return data.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Promises.Impl;
using System;

namespace Framework.Models.Game.ServerQueue
{
    public class GdkGameEvent<T> : IGdkGameEvent
    {
        private readonly Func<GdkGameEvent<T>, IPromise> _callback;

        public GdkGameEvent(GdkGameEventType gdkGameEventType, T payload, Func<GdkGameEvent<T>, IPromise> callback)
        {
            _callback = callback;
            GdkGameEventType = gdkGameEventType;
            Payload = payload;
            Promise = new Promise();
        }

        public IPromise Promise { get; private set; }

        public GdkGameEventType GdkGameEventType { get; private set; }
        public T Payload { get; private set; }

        public void SendEventToServer()
        {
            _callback
                .Invoke(this)
                .Then(Promise.Dispatch)
                .Fail(Promise.ReportFail);
        }
    }

    public class GdkGameEvent<T,TResult> : IGdkGameEvent
    {
        private readonly Func<GdkGameEvent<T,TResult>, IPromise<TResult>> _callback;

        public GdkGameEvent(GdkGameEventType gdkGameEventType, T payload, Func<GdkGameEvent<T,TResult>, IPromise<TResult>> callback)
        {
            _callback = callback;
            GdkGameEventType = gdkGameEventType;
            Payload = payload;
            Promise = new Promise();
            Result = new Promise<TResult>();
        }
        
        public IPromise Promise { get; private set; }
        public IPromise<TResult> Result { get; private set; }

        public GdkGameEventType GdkGameEventType { get; private set; }
        public T Payload { get; private set; }

        /// <summary>
        /// Result is dispatched with the returned value first and the untyped Promise after it; a
        /// failure is reported to both.
        /// </summary>
        public void SendEventToServer()
        {
            _callback
                .Invoke(this)
                .Then(Result.Dispatch)
                .Then((TResult _) =>
                {
                    Promise.Dispatch();
                })
                .Fail(Result.ReportFail)
                .Fail(Promise.ReportFail);
        }
    }
}
