/*
 * Generic message queue. Post stores a message and then, while enabled, raises the parameterless
 * Subscribers event; handlers pull messages themselves with Any, Peek and Pop. Disable only stops
 * notifications, and queued messages stay until Enable sends them. Reset empties the queue and
 * raises Cleared.
 */
using System;
using System.Collections.Generic;
using SelneTia.Framework.Utilities.DataRouting;

namespace SelneTia.Framework.Mvp.Models.Messages
{
    public class MessengerModelBase<TMessage> : Model
    {
        protected Queue<TMessage> _queue = new Queue<TMessage>();
        protected bool _enabled = true;

        public MessengerModelBase(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel) : base(modelLocator, router, errorModel)
        {
        }
        
        public event Action Subscribers
        {
            add
            {
                _subscribers += value;
                // Adding a handler raises the event for every current handler, not only the new
                // one, whenever messages are waiting and the model is enabled.
                SendQueuedMessages();
            }
            remove
            {
                _subscribers -= value;
            }
        }

        private event Action _subscribers;

        public event Action Cleared;

        protected override void Destroy()
        {
            _subscribers = null;
        }

        public bool IsEnable
        {
            get { return _enabled; }
        }

        /// <summary>
        /// Returning false tells Post not to notify. ErrorModel overrides this to drop or reorder
        /// errors.
        /// </summary>
        protected virtual bool AddToQueue(TMessage message)
        {
            _queue.Enqueue(message);
            return true;
        }

        protected void SendQueuedMessages()
        {
            // inform anyone who asked that they should see all unread messages now
            if (_enabled && Any() && _subscribers != null)
            {
                _subscribers();
            }
        }

        #region IMessengerModel

        public void Enable()
        {
            if (!_enabled)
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
            // Queue<T>.Dequeue throws InvalidOperationException on an empty queue, so check Any
            // first; Peek behaves the same.
            return _queue.Dequeue();
        }

        public TMessage Peek()
        {
            return _queue.Peek();
        }

        public override void Reset()
        {
            _queue.Clear();

            // some models need to synchronize their state with the message channel
            // this event provides a hook so that those models can be resynchronized
            if (Cleared != null)
            {
                Cleared();
            }
        }

        public void ClearSubscribers()
        {
            // Unlike Destroy, this leaves the model usable, and handlers added later are still
            // notified.
            _subscribers = null;
        }
        #endregion
    }
}
