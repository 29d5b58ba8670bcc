/*
 * Matches JSON responses to control requests and hands each answered request's response to its
 * callback on the main-thread scheduler. Enqueue records a request in a FIFO queue and in a
 * dictionary keyed by its id. OnMessage attaches a response to the head request or, when ids
 * differ, to the pending request with the response's id, and SetTimedOut marks a request dead.
 * DequeueAllProcessed pops from the head only while items are answered or timed out, so callbacks
 * are submitted in request order even when answers arrive out of order.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Integration.Websocket.Messages;

namespace SelneTia.CyleBex.Integration.Websocket.Impl.Watchers
{
    internal class ControlMessageWatcher : IDisposable
    {
        private readonly IMessageParser _messageParser;
        private readonly IScheduler _mainThreadDispatcher;

        private bool _isDisposed;

        /// <summary>
        /// Guards both the queue and the dictionary, which are changed together under the write
        /// lock.
        /// </summary>
        private readonly ReaderWriterLockSlim _queueLock = new ReaderWriterLockSlim();
        private readonly Queue<MessageItem> _requestQueue = new Queue<MessageItem>();
        private readonly IDictionary<int, MessageItem> _requestDictionary = new Dictionary<int, MessageItem>();

        public ControlMessageWatcher(IMessageParser messageParser, IScheduler mainThreadDispatcher)
        {
            _messageParser = messageParser;
            _mainThreadDispatcher = mainThreadDispatcher;
        }

        public event Action<Exception> OnError;
        private bool IsEmpty
        {
            get
            {
                _queueLock.EnterReadLock();
                try
                {
                    return _requestQueue.Count == 0;
                }
                finally
                {
                    _queueLock.ExitReadLock();
                }
            }
        }

        public void Enqueue(IWebsocketControlMessage message, Action<IWebsocketControlMessage> callback)
        {
            // A null message is dropped and its callback never runs.
            if (message == null) return;
            var item = new MessageItem(message, callback);
            _queueLock.EnterWriteLock();
            try
            {
                _requestQueue.Enqueue(item);
                // A repeated id replaces the dictionary entry while the older item stays queued,
                // so lookups by that id reach only the newest item.
                _requestDictionary[message.Id] = item;
            }
            finally
            {
                _queueLock.ExitWriteLock();
            }
        }

        public void OnMessage(IJSonObject responseJson)
        {
            // Responses that arrive while no request is pending are ignored.
            if (responseJson == null || IsEmpty) return;
            var item = SafePeek();
            if (item == null) return;

            // A timed-out head is drained first, so the response is compared against the oldest
            // request still at the front.
            if (item.IsTimedOut)
            {
                DequeueAllProcessed();
                item = SafePeek();
                if (item == null) return;
            }

            var request = item.Message;
            // This first parse with Unknown type serves only to read the id, and the message is
            // parsed again below with the matching request's type.
            var response = ParseMessage(responseJson, ControlMessageType.Unknown);
            if (response == null) return;

            // An answer for a request further back is stored on that item but not released.
            // Example: with requests 1 and 2 queued, an answer to 2 waits on item 2 until 1 is
            // answered or times out, and then both callbacks are submitted, 1 first.
            if (response.Id != request.Id)
            {
                _queueLock.EnterReadLock();
                try
                {
                    if (_requestDictionary.ContainsKey(response.Id))
                    {
                        var responseItem = _requestDictionary[response.Id];
                        response = ParseMessage(responseJson, responseItem.Message.Type);
                        if (response != null) responseItem.Response = response;
                    }
                }
                finally
                {
                    _queueLock.ExitReadLock();
                }
            } 
            else
            {
                response = ParseMessage(responseJson, request.Type);
                if (response != null) item.Response = response;
                DequeueAllProcessed();
            }
        }

        /// <summary>
        /// Parser errors go to OnError even when parsing succeeded, and a failed parse returns null
        /// so callers skip the message.
        /// </summary>
        private IWebsocketControlMessage ParseMessage(IJSonObject json, ControlMessageType type)
        {
            var success = _messageParser.TryParseControlMessage(json, type, out var response, out var error);
            if (error != null) OnError?.Invoke(error);
            return success ? response : null;
        }

        /// <summary>
        /// The upgradeable read lock keeps the existence check and the write together, with no
        /// other writer in between.
        /// </summary>
        public void SetTimedOut(int id)
        {
            _queueLock.EnterUpgradeableReadLock();
            try
            {
                if (!_requestDictionary.ContainsKey(id)) return;
                _queueLock.EnterWriteLock();
                try
                {
                    _requestDictionary[id].IsTimedOut = true;
                }
                finally
                {
                    _queueLock.ExitWriteLock();
                }
            }
            finally
            {
                _queueLock.ExitUpgradeableReadLock();
            }

            // Only a timeout on the head request releases anything here; a timed-out item further
            // back is removed once draining reaches it.
            if (id == PeekId()) DequeueAllProcessed();
        }

        public int PeekId()
        {
            var item = SafePeek();
            return item != null ? item.Message.Id : -1;
        }

        private MessageItem SafePeek()
        {
            _queueLock.EnterReadLock();
            try
            {
                return Peek();
            }
            finally
            {
                _queueLock.ExitReadLock();
            }
        }

        private MessageItem Peek()
        {
            return _requestQueue.Count != 0 ? _requestQueue.Peek() : null;
        }

        /// <summary>
        /// Stops at the first item that has neither a response nor a timeout. Timed-out items are
        /// dropped without calling their callback, and answered ones have their callback submitted
        /// to the scheduler instead of being run here.
        /// </summary>
        private void DequeueAllProcessed()
        {
            _queueLock.EnterUpgradeableReadLock();
            try
            {
                for (var item = Peek(); item != null && (item.Response != null || item.IsTimedOut); item = Peek())
                {
                    _queueLock.EnterWriteLock();
                    try
                    {
                        item = _requestQueue.Dequeue();
                        _requestDictionary.Remove(item.Message.Id);
                    }
                    finally
                    {
                        _queueLock.ExitWriteLock();
                    }

                    if (!item.IsTimedOut)
                    {
                        // The for-loop variable is shared across iterations, so this copy makes
                        // the lambda capture the item just dequeued.
                        var processedItem = item;
                        _mainThreadDispatcher.SubmitAction(() =>
                        {
                            processedItem.Callback(processedItem.Response);
                        });
                    }
                }
            }
            finally
            {
                _queueLock.ExitUpgradeableReadLock();
            }
        }

        public void Dispose()
        {
            if (_isDisposed) return;
            _queueLock.Dispose();
            _isDisposed = true;
        }

        /// <summary>
        /// Pairs a request with its callback and the two flags the drain checks: Response, set when
        /// answered, and IsTimedOut, set by SetTimedOut.
        /// </summary>
        private class MessageItem
        {
            public MessageItem(IWebsocketControlMessage message, Action<IWebsocketControlMessage> callback)
            {
                Message = message;
                Callback = callback;
            }

            public IWebsocketControlMessage Message { get; }
            public Action<IWebsocketControlMessage> Callback { get; }
            public IWebsocketControlMessage Response { get; set; }
            public bool IsTimedOut { get; set; }
        }
    }
}
