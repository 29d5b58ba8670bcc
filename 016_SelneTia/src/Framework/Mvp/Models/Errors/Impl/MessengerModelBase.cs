/*
 * A generic message queue that notifies its subscribers through one argument-free event. The event
 * fires when a post is accepted, when a handler subscribes while messages are waiting, and when
 * the model is re-enabled. Subscribers are expected to drain the queue with Any, Peek and Pop.
 * While the model is disabled, posts are still queued but no notification fires. Clear empties the
 * queue and raises Cleared.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.Framework.Mvp.Models.Errors.Impl
{
    public class MessengerModelBase<TMessage> : Model
    {
        protected Queue<TMessage> _queue = new Queue<TMessage>();
        protected bool _enabled = true;

        public MessengerModelBase():base()
        {
        }

        protected override void Dispose()
        {
            // Drops the subscribers but keeps any queued messages.
            _subscribers = null;
        }

        private event Action _subscribers;

        public event Action Subscribers
        {
            add
            {
                _subscribers += value;
                // Subscribing fires at once if messages are waiting, so a late subscriber still
                // sees earlier posts. Every subscriber is invoked, not only the new one.
                SendQueuedMessages();
            }
            remove
            {
                _subscribers -= value;
            }
        }

        public event Action Cleared;

        public bool IsEnable
        {
            get { return _enabled; }
        }

        /// <summary>
        /// The base version accepts every message. An override returns false to suppress the
        /// notification.
        /// </summary>
        protected virtual bool AddToQueue(TMessage message)
        {
            _queue.Enqueue(message);
            return true;
        }

        protected void SendQueuedMessages()
        {
            if (_enabled && Any() && _subscribers != null)
            {
                _subscribers();
            }
        }

        public void Enable()
        {
            if (_enabled == false)
            {
                _enabled = true;
                SendQueuedMessages();
            }
        }

        public void Disable()
        {
            _enabled = false;
        }

        public void Post(TMessage message)
        {
            if (AddToQueue(message))
            {
                SendQueuedMessages();
            }
        }

        public bool Any()
        {
            return _queue.Count != 0;
        }

        public TMessage Pop()
        {
            // Pop and Peek throw InvalidOperationException on an empty queue, so call Any first.
            return _queue.Dequeue();
        }

        public TMessage Peek()
        {
            return _queue.Peek();
        }

        public override void Reset()
        {
            // Clearing comes first, so the Enable call below finds nothing queued and raises no
            // notification.
            Clear();

            if (IsEnable == false)
            {
                Enable();
            }
        }

        public void Clear()
        {
            _queue.Clear();
            
            if (Cleared != null)
            {
                Cleared();
            }            
        }

        public void ClearSubscribers()
        {
            _subscribers = null;
        }
    }
}
