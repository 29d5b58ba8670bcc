/*
 * Routes jackpot win, jackpot eligibility, jackpot disabled and bonus win notifications to
 * matching events, holding them back while the model is disabled. Each kind has a
 * NotificationQueue that passes values straight to its Received handlers when handlers are
 * registered, and stores them otherwise. _notifications records which queues gained a stored
 * value, in arrival order, and is capped. Enable registers the handlers and then flushes the
 * stored values through them.
 */
using System;
using System.Collections.Generic;
using SelneTia.Framework.Utilities.DataRouting;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Integration.Jackpots.v2;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Messages
{
    public class NotificationModel : Model, INotificationModel
    {
        private MutableBindableProperty<bool> _isEnabled = new MutableBindableProperty<bool>();

        /// <summary>
        /// A queue can appear here several times, once per stored win. Entries for the eligibility
        /// and disabled queues are added only when those queues were empty.
        /// </summary>
        protected List<INotificationQueue> _notifications = new List<INotificationQueue>();

        protected NotificationQueue<IWinInfoNotification> _jackpotWin = new NotificationQueue<IWinInfoNotification>();
        protected NotificationQueue<bool> _jackpotEligibility = new NotificationQueue<bool>();
        protected NotificationQueue<IGameConfiguration> _jackpotDisabled = new NotificationQueue<IGameConfiguration>();
        protected NotificationQueue<IRewardBonusWinInfo> _bonusWin = new NotificationQueue<IRewardBonusWinInfo>();

        /// <summary>
        /// The cap counts entries in _notifications, which are trimmed as soon as the count reaches
        /// this value, so at most three stay buffered. For example, four bonus wins while disabled
        /// leave the last three.
        /// </summary>
        public const int MaximumNotifications = 4;

        public event Action<IWinInfoNotification> JackpotWinNotificationReceived;
        public event Action<bool> JackpotEligibilityNotificationReceived;
        public event Action<IGameConfiguration> JackpotDisabledNotificationReceived;
        public event Action<IRewardBonusWinInfo> BonusWinNotificationReceived;

        public NotificationModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel) : base(modelLocator, router, errorModel) { }

        protected override void Destroy()
        {

            JackpotWinNotificationReceived = null;
            JackpotEligibilityNotificationReceived = null;
            JackpotDisabledNotificationReceived = null;
            BonusWinNotificationReceived = null;
        }

        public BindableProperty<bool> IsEnabled
        {
            get
            {
                return _isEnabled;
            }
        }

        public virtual void Enable()
        {
            if (!_isEnabled.Value)
            {
                // Handlers are registered before the flush, because DispatchAll does nothing for a
                // queue without a Received handler.
                _isEnabled.Value = true;
                RegisterListeners();
                DispatchQueuedNotifications();

            }
        }

        public virtual void Disable()
        {
            // Stored values are kept; they wait for the next Enable.
            _isEnabled.Value = false;
            UnregisterListeners();
        }

        protected virtual void DispatchQueuedNotifications()
        {
            // A queue listed several times is flushed entirely at its first entry. Values
            // therefore go out grouped by queue, in the order each queue was first listed, not
            // strictly by arrival.
            foreach (var notification in _notifications)
            {
                notification.DispatchAll();
            }
            _notifications.Clear();
        }

        protected virtual void RegisterListeners()
        {
            _jackpotWin.Received += OnShowJackpotWinNotification;
            _jackpotEligibility.Received += OnShowJackpotEligibilityNotification;
            _jackpotDisabled.Received += OnShowJackpotDisabledNotification;
            _bonusWin.Received += OnShowBonusWinNotification;
        }

        protected virtual void UnregisterListeners()
        {
            _jackpotWin.Received -= OnShowJackpotWinNotification;
            _jackpotEligibility.Received -= OnShowJackpotEligibilityNotification;
            _jackpotDisabled.Received -= OnShowJackpotDisabledNotification;
            _bonusWin.Received -= OnShowBonusWinNotification;
        }

        protected virtual void UpdateQueue()
        {
            // Drops the oldest stored value of the queue at the front of the list, together with
            // that entry.
            if (_notifications.Count == MaximumNotifications)
            {
                _notifications[0].Shift();
                _notifications.RemoveAt(0);
            }
        }

        protected virtual void OnShowJackpotWinNotification(IWinInfoNotification value)
        {
            // Raised either directly from NotificationQueue.AddToQueue while enabled or from
            // DispatchAll during a flush.
            if (JackpotWinNotificationReceived != null)
                JackpotWinNotificationReceived(value);


        }

        protected virtual void OnShowJackpotEligibilityNotification(bool value)
        {
            if (JackpotEligibilityNotificationReceived != null)
                JackpotEligibilityNotificationReceived(value);
        }
      
        protected virtual void OnShowJackpotDisabledNotification(IGameConfiguration value)
        {
            if (JackpotDisabledNotificationReceived != null)
                JackpotDisabledNotificationReceived(value);
        }

        protected virtual void OnShowBonusWinNotification(IRewardBonusWinInfo value)
        {
            if (BonusWinNotificationReceived != null)
                BonusWinNotificationReceived(value);
        }

        public virtual void ShowJackpotWinNotification(IWinInfoNotification winInfoNotification)
        {
            // While enabled, this dispatches immediately and does not store the value, so the
            // queue is added to _notifications only when the value was stored.
            int storedCount = _jackpotWin.Queue.Count;
            _jackpotWin.AddToQueue(winInfoNotification);
            if (_jackpotWin.Queue.Count > storedCount)
            {
                _notifications.Add(_jackpotWin);
                UpdateQueue();
            }
        }

        public virtual void ShowJackpotEligibilityNotification(bool value)
        {
            // Only the latest eligibility value is kept. An empty queue gets the value and a list
            // entry; a non-empty one has its value replaced and keeps its existing entry. The
            // disabled-game notification below follows the same rule.
            if(_jackpotEligibility.Queue.Count == 0)
            {
                _jackpotEligibility.AddToQueue(value);
                // While enabled, the value was dispatched rather than stored, so no entry is
                // added.
                if (_jackpotEligibility.Queue.Count > 0)
                    _notifications.Add(_jackpotEligibility);
            }
            else
            {
                _jackpotEligibility.ClearQueue();
                _jackpotEligibility.AddToQueue(value);
            }
            UpdateQueue();
        }

        public virtual void ShowJackpotDisabledNotification(IGameConfiguration value)
        {
            if(_jackpotDisabled.Queue.Count == 0)
            {
                _jackpotDisabled.AddToQueue(value);
                if (_jackpotDisabled.Queue.Count > 0)
                    _notifications.Add(_jackpotDisabled);
            }
            else
            {
                _jackpotDisabled.ClearQueue();
                _jackpotDisabled.AddToQueue(value);
            }
            UpdateQueue();
        }


        public virtual void ShowBonusWinNotification(IRewardBonusWinInfo value)
        {
            // While disabled, every call stores a value and adds another entry for this queue.
            _bonusWin.AddToQueue(value);
            if (_bonusWin.Queue.Count > 0)
                _notifications.Add(_bonusWin);
            UpdateQueue();
        }
        
    }



    public class NotificationQueue<T> : INotificationQueue
    {
        public event Action<T> Received;
        List<T> _queue = new List<T>(); 

        public ICollection<T> Queue
        {
            // Returns the live list, not a copy; the model reads its Count to tell whether a value
            // was stored.
            get { return _queue; }
        }

        public void AddToQueue(T value)
        {
            // Any handler means pass-through: the value goes out at once and is not stored.
            if (Received != null)
                Received(value);
            else
                _queue.Add(value);
        }

        public void Shift()
        {
            if (_queue.Count > 0)
                _queue.RemoveAt(0);
        }

        public void ClearQueue()
        {
            _queue.Clear();
        }

        public void DispatchAll()
        {
            // With no handler, stored values stay in place rather than being dropped.
            if (Received != null)
            {
                foreach (T item in _queue)
                {
                    Received(item);
                }
                ClearQueue();
            }
        }
    }

}
