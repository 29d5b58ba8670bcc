/*
 * Buffers notifications in policies keyed by an enum and delivers them to subscribers registered
 * for each notification's exact runtime type. Queue, switching IsEnabled to true, and
 * DispatchPending all end in ProcessQueue. ProcessQueue does nothing while the model is disabled
 * or has no subscribers, so notifications stay buffered in their policies until a later call. When
 * it does run, it drains and clears every policy into one list before publishing. Initialize fills
 * the policy table through the overridable AddPolicies.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.Framework.Mvp.Models.Notifications.Impl
{
    public class NotificationsModel : Model, INotificationsModel
    {
        public event Action Enabled;
        public event Action Disabled;

        public NotificationsModel()
        {
        }

        /// <summary>
        /// At most one policy per enum value, because the enum is the dictionary key.
        /// </summary>
        private readonly Dictionary<Enum, INotificationPolicy> _policies = new Dictionary<Enum, INotificationPolicy>();

        /// <summary>
        /// The key is typeof(TNotification) at subscribe time, but delivery looks up
        /// notification.GetType(). Only an exact type match is delivered: a subscription to a base
        /// interface does not receive notifications of a concrete class.
        /// </summary>
        private readonly Dictionary<Type, NotificationCallback> _callbacks =
            new Dictionary<Type, NotificationCallback>();

        public void AddPolicy(INotificationPolicy policy)
        {
            // On a duplicate, the policy registered first is kept and the new one is ignored.
            if (_policies.ContainsKey(policy.Type))
            {
                Log.Warn(this, "Warning: Policy of type {0} is already added!", policy.Type);
                return;
            }

            _policies.Add(policy.Type, policy);
        }

        public void RemovePolicy(INotificationPolicy policy)
        {
            // Removal goes by Type alone, so any policy carrying the same enum removes the
            // registered instance.
            if (_policies.ContainsKey(policy.Type))
            {
                _policies.Remove(policy.Type);
                return;
            }

            Log.Warn(this, "Warning: Policy of type {0} is not added!", policy.Type);
        }


        private bool _isEnabled;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                // Assigning the current value again raises no event and does not flush.
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    IsEnabledChanged(_isEnabled);
                }
            }
        }

        private void IsEnabledChanged(bool value)
        {
            if (value)
            {
                if (Enabled != null)
                {
                    Enabled();
                }

                // Enabled handlers run before the flush, so a subscription made inside them
                // already receives the buffered notifications.
                ProcessQueue();
            }
            else
            {
                if (Disabled != null)
                {
                    Disabled();
                }
            }
        }

        public void Queue(INotification notification)
        {
            var policyType = notification.PolicyType;

            // A notification whose policy enum is not registered is only logged and dropped, but
            // the flush below still runs.
            if (PolicyAlreadyExists(policyType))
            {
                _policies[policyType].AddNotification(notification);
            }
            else
            {
                Log.Warn(this, "Warning: Attempted to add notification to {0} however policy is not added.", policyType);
            }

            ProcessQueue();
        }

        private bool PolicyAlreadyExists(Enum policyType)
        {
            return _policies.ContainsKey(policyType);
        }

        private void ProcessQueue()
        {
            // Returning early keeps notifications in their policies, so nothing is lost while
            // disabled or unsubscribed.
            if (_callbacks.Count <= 0 || !IsEnabled)
            {
                return;
            }

            var notifications = new List<INotification>();
            var policies = _policies.Values.ToList();
            foreach (var notificationPolicy in policies)
            {
                notificationPolicy.GetNotifications(notifications);
                // Each policy is cleared right after it is copied, so every buffered notification
                // is handed out once. Any notification without a matching callback is discarded
                // rather than kept.
                notificationPolicy.ClearNotifications();
            }

            ProcessNotifications(notifications);
        }


        private void ProcessNotifications(List<INotification> notifications)
        {
            foreach (var notification in notifications)
            {
                var type = notification.GetType();
                // Notifications of types with no subscriber are skipped silently.
                if (_callbacks.ContainsKey(type))
                {
                    _callbacks[type].Publish(notification);
                }
            }
        }

        public void Subscribe<TNotification>(Action<TNotification> callback) where TNotification : INotification
        {
            GetOrCreateCallback<TNotification>().Subscribe(callback);
        }

        public void DispatchPending()
        {
            // Subscribe does not flush on its own, so callers use this to deliver what was
            // buffered before they subscribed.
            ProcessQueue();
        }

        /// <summary>
        /// The type's callback entry is removed once its last subscriber has gone; the other
        /// subscribers of that type go on receiving.
        /// </summary>
        public void Unsubscribe<TNotification>(Action<TNotification> callback) where TNotification : INotification
        {
            var type = typeof (TNotification);
            if (_callbacks.ContainsKey(type))
            {
                var typeCallback = _callbacks[type] as NotificationCallback<TNotification>;
                typeCallback.Unsubscribe(callback);
                if (typeCallback.IsEmpty)
                {
                    _callbacks.Remove(type);
                }
            }
        }

        /// <summary>
        /// This also empties the policy table, so later Queue calls warn and drop until policies
        /// are added again.
        /// </summary>
        public void UnsubscribeAll()
        {
            _policies.Clear();
            _callbacks.Clear();
        }

        private NotificationCallback<T> GetOrCreateCallback<T>() where T : INotification
        {
            var type = typeof (T);
            // The callback object for a type is created lazily and reused for every later
            // subscriber of that type.
            if (!_callbacks.ContainsKey(type))
            {
                _callbacks[type] = new NotificationCallback<T>();
            }
            return _callbacks[type] as NotificationCallback<T>;
        }

        protected override void Initialize()
        {
            AddPolicies();
        }

        protected virtual void AddPolicies()
        {
            // Two bounded queues, each keeping the newest 4, on separate enum values, plus a
            // single-slot policy. An override replaces this whole set unless it calls the base
            // method.
            AddPolicy(new QueuedNotificationPolicy(4, PolicyTypes.Queued));
            AddPolicy(new QueuedNotificationPolicy(4, PolicyTypes.Queued1));
            AddPolicy(new UniqueNoticationPolicy());
        }
    }
}
