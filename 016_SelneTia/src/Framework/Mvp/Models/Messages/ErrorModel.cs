/*
 * Defines the Error message type and the model that queues errors for display. Post hands an error
 * to AddToQueue, which drops duplicates, orders by priority and reports whether subscribers must
 * be told. The base class then notifies them, and they read the queue through Peek and Pop.
 * IsDisplayingError is raised and lowered by callers through NotifyErrorDisplayed and
 * NotifyErrorDismissed, and it is also lowered when Reset clears the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.Framework.Utilities.DataRouting;

namespace SelneTia.Framework.Mvp.Models.Messages
{
    public partial class Error
    {
        /// <summary>
        /// Higher numbers go nearer the front of the queue in ErrorModel.AddToQueue.
        /// </summary>
        public const int PriorityLow = 0;
        public const int PriorityDefault = 500;
        public const int PriorityHigh = 1000;

        public readonly string Title;
        public readonly string Description;
        public readonly bool IsDismissable;
        public readonly string Group;
        public readonly int Priority;

        /// <summary>
        /// Set only on clones made by WithCallBack, so the predefined shared instances keep a null
        /// callback.
        /// </summary>
        private Action _callBack;

        public Error(string description, string title = "ERROR_GENERIC_TITLE", bool isDismissable = true, string group = null, int priority = PriorityDefault)
        {
            Description = description;
            Title = title;
            IsDismissable = isDismissable;
            Group = group;
            Priority = priority;
        }

        public Action CallBack
        {
            get { return _callBack; }
        }

        public Error WithCallBack(Action callBack)
        {
            // Clone is virtual so subclasses return their own type. It does not copy the callback,
            // which is set only here.
            Error newError = Clone();
            newError._callBack = callBack;
            return newError;
        }

        public virtual Error Clone()
        {
            return new Error(Description, Title, IsDismissable, Group, Priority);
        }

        public bool IsEqual(object obj)
        {
            // Compares every field except the callback, and ignores the runtime type, so two
            // clones of one error with different callbacks are equal.
            Error error = obj as Error;

            return error != null &&
                error.Title == Title &&
                error.Description == Description &&
                error.IsDismissable == IsDismissable &&
                error.Group == Group &&
                error.Priority == Priority;
        }
    }

    public class ErrorModel : MessengerModelBase<Error>, IErrorModel
    {
        private MutableBindableProperty<bool> _isDisplayingError = new MutableBindableProperty<bool>(false);
        private MutableBindableProperty<bool> _hasNetworkReachability = new MutableBindableProperty<bool>(false);

        public ErrorModel(IModelLocator modelLocator, IDataRouter router) : base(modelLocator, router, null)
        {
        }

        protected override void Init()
        {
            Cleared += OnCleared;
        }

        protected override void Destroy()
        {
            Cleared -= OnCleared;
        }

        public void Post(Error message, Action callback)
        {
            // message must not be null, because WithCallBack is called on it first.
            Post(message.WithCallBack(callback));
        }

        public BindableProperty<bool> IsDisplayingError
        {
            get { return _isDisplayingError; }
        }

        // overrides the public message handling methods of the base class to ignore errors with the same message
        // and to insert higher priority errors at the front of the queue
        protected override bool AddToQueue(Error newError)
        {
            // Rebuilds the queue in one pass from the front. The new error is dropped if
            // ShouldIgnoreError matches an entry reached before the new error is placed. Otherwise
            // it is inserted just before the first entry of strictly lower priority, or appended
            // if there is none. Example: with priorities [500, 500, 0], a new 500 goes between the
            // second 500 and the 0, and a new 1000 goes first.
            bool skipDuplicate = false;
            bool requireResend = false;

            var newQueue = new List<Error>();
            foreach (var oldError in _queue)
            {
                if (ShouldIgnoreError(newError, oldError))
                {
                    skipDuplicate = true;
                    newQueue.Add(oldError); // preserve old queue
                }
                else if (!skipDuplicate)
                {
                    if (newError.Priority > oldError.Priority)
                    {
                        requireResend = true;
                        skipDuplicate = true; // exit else if chain
                        newQueue.Add(newError); // insert higher priority error first
                        newQueue.Add(oldError);
                    }
                    else if (newError.Priority == oldError.Priority)
                    {
                        newQueue.Add(oldError); // keep going so errors with the same priority stay in chronological order
                    }
                    else
                    {
                        newQueue.Add(oldError);
                    }
                }
                else
                {
                    newQueue.Add(oldError);
                }
            }

            // queue new error if we didn't hit a matching/higher priority errors in the queue
            if (!skipDuplicate)
            {
                // Appending also needs a notification, so only a dropped error returns false and
                // makes Post skip SendQueuedMessages.
                requireResend = true;
                newQueue.Add(newError);
            }

            _queue = new Queue<Error>(newQueue);

            return requireResend;
        }

        private bool ShouldIgnoreError(Error newError, Error oldError)
        {
            bool skipDuplicate = false;

            // Rule 1: If an error is the same as an existing error, don't send it.
            if (newError.IsEqual(oldError))
            {
                skipDuplicate = true;
            }
            // Rule 2: If the new error is part of a group, and there's an existing error of equal or higher priority in that group, don't send it.
            else if (newError.Group != null && newError.Group == oldError.Group && newError.Priority <= oldError.Priority)
            {
                skipDuplicate = true;
            }

            return skipDuplicate;
        }

        public void NotifyErrorDisplayed()
        {
            _isDisplayingError.Value = true;
        }

        public void NotifyErrorDismissed()
        {
            _isDisplayingError.Value = false;
        }

        private void OnCleared()
        {
            // Reset empties the queue and raises Cleared, so any displayed error is treated as
            // gone.
            _isDisplayingError.Value = false;
        }

        public BindableProperty<bool> hasNetworkReachability
        {
            get { return _hasNetworkReachability; }
        }

        public void NetworkReachabilityChanged(bool isNetworkAvailable)
        {
            // Only stores the value; nothing in this model reacts to it.
            _hasNetworkReachability.Value = isNetworkAvailable;
        }
        
        #region IErrorModel
        void IErrorModel.Enable()
        {
            Enable();
        }

        void IErrorModel.Disable()
        {
            Disable();
        }

        void IErrorModel.Post(Error message)
        {
            Post(message);
        }

        bool IErrorModel.Any()
        {
            return Any();
        }

        Error IErrorModel.Pop()
        {
            return Pop();
        }

        Error IErrorModel.Peek()
        {
            return Peek();
        }

        void IErrorModel.ClearSubscribers()
        {
            ClearSubscribers();
        }

        bool IErrorModel.IsEnable
        {
            get { return IsEnable; }
        }

        event Action IErrorModel.Subscribers
        {
            add { Subscribers += value; }
            remove { Subscribers -= value; }
        }

        event Action IErrorModel.Cleared
        {
            add { Cleared += value; }
            remove { Cleared -= value; }
        }
        #endregion
    }
}
