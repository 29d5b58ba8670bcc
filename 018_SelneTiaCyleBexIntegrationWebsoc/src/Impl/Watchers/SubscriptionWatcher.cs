/*
 * Keeps one receiver per channel name and forwards the data of each parsed channel message to the
 * receiver for its channel, queued on the main-thread scheduler. SubscribeTo and UnsubscribeFrom
 * change the map under a write lock, while OnMessage and the two properties read it under a read
 * lock, so subscriptions can change from other threads while messages arrive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Integration.Websocket.Messages;

namespace SelneTia.CyleBex.Integration.Websocket.Impl.Watchers
{
    public class SubscriptionWatcher : IDisposable
    {
        private readonly IMessageParser _messageParser;
        private readonly IScheduler _mainThreadDispatcher;

        private bool _isDisposed;

        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();
        private readonly IDictionary<string, Action<IJSonObject>> _subscribers = new Dictionary<string, Action<IJSonObject>>();

        public SubscriptionWatcher(IMessageParser messageParser, IScheduler mainThreadDispatcher)
        {
            _messageParser = messageParser;
            _mainThreadDispatcher = mainThreadDispatcher;
        }

        public event Action<Exception> OnError;

        /// <summary>
        /// Returns a list copy made under the lock, so callers can enumerate it while subscriptions
        /// change.
        /// </summary>
        public IEnumerable<KeyValuePair<string, Action<IJSonObject>>> Subscriptions
        {
            get
            {
                _lock.EnterReadLock();
                try
                {
                    return _subscribers.ToList();
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
        }

        public bool IsEmpty
        {
            get
            {
                _lock.EnterReadLock();
                try
                {
                    return _subscribers.Count == 0;
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
        }

        public void SubscribeTo(string channel, Action<IJSonObject> receiver)
        {
            // Subscribing again to the same channel replaces the earlier receiver instead of
            // adding a second one.
            if (string.IsNullOrEmpty(channel) || receiver == null) return; 
            _lock.EnterWriteLock();
            try
            {
                _subscribers[channel] = receiver;
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        public void UnsubscribeFrom(string channel)
        {
            if (string.IsNullOrEmpty(channel)) return; 
            _lock.EnterWriteLock();
            try
            {
                _subscribers.Remove(channel); 
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        public void OnMessage(IJSonObject msg)
        {
            // With no subscribers the message is not even parsed, so no error is reported for it.
            if (msg == null || IsEmpty) return;
            var failed = !_messageParser.TryParseChannelMessage(msg, out var message, out var error);
            if (error != null) OnError?.Invoke(error);
            if (failed) return;
            if (message == null || string.IsNullOrEmpty(message.Channel)) return;
            _lock.EnterReadLock();
            try
            {
                // Unknown channels and null receivers are ignored, and the receiver found here is
                // captured into the submitted action.
                if (!_subscribers.ContainsKey(message.Channel) || _subscribers[message.Channel] == null) return;
                var subscriber = _subscribers[message.Channel];
                _mainThreadDispatcher.SubmitAction(() =>
                {
                    subscriber(message.Data);
                });
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        /// <summary>
        /// Disposes the lock only once; later calls return early.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed) return;
            _lock.Dispose();
            _isDisposed = true;
        }
    }
}
