/*
 * Feeds queued scripted payloads to promises, one per call, in arrival order, so the outcomes of
 * asynchronous calls can be scripted. Payloads tagged for another channel are dropped, and
 * untagged ones are accepted. Both methods lock the queue, so enqueueing and driving can run on
 * different threads.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Infrastructure.Utility.Driver {
    public class PromiseResultDriver {
        private readonly string _channel;
        private readonly Queue<ScriptedAsyncPayload> _queue = new Queue<ScriptedAsyncPayload>();

        public PromiseResultDriver(string channel) {
            _channel = channel;
        }

        public void Enqueue(ScriptedAsyncPayload response) {
            if(response.Channel != null && response.Channel != _channel) {
                return;
            }

            lock(_queue) {
                _queue.Enqueue(response);
            }
        }

        public void Drive<T>(T promise)
            where T : IBasePromise {
            lock(_queue) {
                if(_queue.Count > 0) {
                    _queue.Dequeue().ApplyTo(promise);
                } else {
                    promise.ReportFail(new ArgumentException("No response set up"));
                }
            }
        }
    }
}
