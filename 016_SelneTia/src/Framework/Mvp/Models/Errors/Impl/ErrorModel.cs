/*
 * Queues errors for display, ordered by priority and with duplicates suppressed. It also holds
 * three bindable flags: whether an error view is showing, whether a network-loss view is showing
 * and whether the network is reachable. Posting goes through MessengerModelBase.Post, which calls
 * the overridden AddToQueue and notifies subscribers only when that returns true. The IErrorModel
 * members are explicit forwards to the base class.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.Framework.Mvp.Models.Errors.Impl
{
    public class ErrorModel : MessengerModelBase<Error>, IErrorModel
    {
        /// <summary>
        /// All three flags start false and change only through the Notify and
        /// NetworkReachabilityChanged methods below.
        /// </summary>
        private MutableBindableProperty<bool> _isDisplayingError = new MutableBindableProperty<bool>(false);
        private MutableBindableProperty<bool> _isDisplayingNetworkLoss = new MutableBindableProperty<bool>(false);
        private MutableBindableProperty<bool> _hasNetworkReachability = new MutableBindableProperty<bool>(false);

        public ErrorModel():base()
        {
        }

        public void Post(Error message, Action callback)
        {
            // The callback goes onto a copy, so a shared static Error posted here stays without
            // callbacks.
            Post(message.WithCallBack(callback));
        }

        #region ErrorHandling

        public BindableProperty<bool> IsDisplayingError
        {
            get { return _isDisplayingError; }
        }

        public void NotifyErrorDisplayed()
        {
            _isDisplayingError.Value = true;
        }

        public void NotifyErrorDismissed()
        {
            _isDisplayingError.Value = false;
        }

        #endregion

        #region ApplicationView

        public BindableProperty<bool> IsDisplayingNetworkLoss
        {
            get { return _isDisplayingNetworkLoss; }
        }

        public void NotifyNetworkLossDisplayed()
        {
            _isDisplayingNetworkLoss.Value = true;
        }

        public void NotifyNetworkLossDismissed()
        {
            _isDisplayingNetworkLoss.Value = false;
        }

        /// <summary>
        /// Rebuilds the queue in one pass. The new error goes in front of the first queued error it
        /// outranks; otherwise it is appended, so errors of equal priority keep arrival order. If
        /// an ignorable match is met before that point, the new error is dropped instead. For
        /// example, [X500, Y500] plus N1000 gives [N, X, Y] and returns true. [A1000, B500] plus an
        /// exact copy of B is left unchanged and returns false.
        /// </summary>
        protected override bool AddToQueue(Error newError)
        {
            bool bypassedErrors = false;
            bool needsNotify = false;
            List<Error> newQueue = new List<Error>();

            foreach (var error in _queue)
            {               
                    if (ShouldIgnoreError(newError, error))
                    {
                        bypassedErrors = true;
                        newQueue.Add(error);
                    }
                    else if (bypassedErrors)
                    {
                        newQueue.Add(error);
                    }
                    else if(newError.Priority > error.Priority)
                    {
                        needsNotify = true;
                        bypassedErrors = true;
                        newQueue.Add(newError);
                        newQueue.Add(error);
                    }
                    else if(newError.Priority == error.Priority)
                    {
                        newQueue.Add(error);
                    }
                    else
                    {
                        newQueue.Add(error);
                    }
            }

            if (!bypassedErrors)
            {
                needsNotify = true;
                newQueue.Add(newError);
            }

            _queue = new Queue<Error>(newQueue);

            return needsNotify;
        }

        /// <summary>
        /// An error is dropped if it has the same data fields as a queued one, or the same non-null
        /// group at a priority no higher than the queued one. For example, a queued group-G error
        /// at 500 blocks a new G error at 500 or 0. A new G error at 1000 is not blocked and is
        /// inserted ahead of the queued one, which stays.
        /// </summary>
        private bool ShouldIgnoreError(Error newError, Error oldError)
        {
            bool ignore = false;

            if (newError.IsEqual(oldError))
            {
                ignore = true;
            }
            else if (newError.Group != null && newError.Group == oldError.Group && newError.Priority <= oldError.Priority)
            {
                ignore = true;
            }

            return ignore;
        }


        #endregion

        #region NetworkReachability

        /// <summary>
        /// Reports false until NetworkReachabilityChanged is first called.
        /// </summary>
        public BindableProperty<bool> hasNetworkReachability { get { return _hasNetworkReachability; } }

        public void NetworkReachabilityChanged(bool isNetworkAvailable)
        {
            _hasNetworkReachability.Value = isNetworkAvailable;
        }

        #endregion NetworkReachability

        #region IErrorModel explicit implementation

        bool IErrorModel.IsEnable
        { 
             get {return IsEnable;} 
        }
        
        event Action IErrorModel.Subscribers
        {
              add {Subscribers += value;}
              remove {Subscribers -= value;}
        }
        
        event Action IErrorModel.Cleared
        {
              add {Cleared += value;}
              remove {Cleared -= value;}
        }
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
        
        void IErrorModel.Clear()
        {
              Clear();
        }
        
        void IErrorModel.ClearSubscribers()
        {
              ClearSubscribers();
        }
        #endregion
    }
}
