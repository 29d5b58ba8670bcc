/*
 * Singleton bridge between the app and the UTNotifications Manager for push registration and local
 * notifications. Construction hooks the manager's registration, received and clicked callbacks and
 * then initializes it; those callbacks store the registration id and re-raise the data as this
 * class's events, wrapping each ReceivedNotification in a Notification. Scheduling takes a fresh
 * id from a counter persisted in PlayerPrefs, and the returned id is what HideNotification and
 * CancelNotification take.
 */
using System;
using System.Collections.Generic;
using UTNotifications;

namespace SelneTia.CyleBex.Infrastructure.Notifications
{
    public class Service : INotifications
    {
        /// <summary>
        /// Created once when the type is initialized; the constructor is private, so this is the
        /// only instance.
        /// </summary>
        public static readonly INotifications Instance = new Service();
        protected readonly Manager NotificationsManager = Manager.Instance;
        /// <summary>
        /// Source of local notification ids. The next id is saved in PlayerPrefs, so ids go on
        /// across app restarts.
        /// </summary>
        static int _uuid = 0;
        const string NextLocalIdOptionName = "NOTIFICATIONS_NEXT_LOCAL_ID";

        public event Action<string, string> Registered;
        public event Action<IList<INotificationData>> ReceivedNotification;
        public event Action<INotificationData> NotificationClicked;

        Service()
        {
            // Handlers are attached before Initialize so a callback raised during initialization
            // still reaches them.
            NotificationsManager.OnSendRegistrationId += OnSendRegistrationId;
            NotificationsManager.OnNotificationsReceived += OnNotificationsReceived;
            NotificationsManager.OnNotificationClicked += OnNotificationClicked;

            NotificationsManager.Initialize(true, 0, false);
        }


        /// <summary>
        /// Null until the manager first reports a registration id, then the latest one it sent.
        /// </summary>
        public string RegistrationId { get; private set; }

        public bool Enabled
        {
            get { return NotificationsManager.NotificationsEnabled(); }
            set { NotificationsManager.SetNotificationsEnabled(value); }
        }

        public int Badge
        {
            get { return NotificationsManager.GetBadge(); }
            set { NotificationsManager.SetBadge(value);  }
        }

        public void HideNotification(int notificationId)
        {
            NotificationsManager.HideNotification(notificationId);
        }

        public void HideAllNotifications()
        {
            NotificationsManager.HideAllNotifications();
        }

        public int ScheduleNotification(string title, string text, IDictionary<string, string> data = null, string profile = null, int secondsDelay = 0, int intervalSeconds = 0)
        {
            int id = GetNextId();
            // Both zero posts at once; a delay alone schedules one firing, e.g. secondsDelay 60
            // fires a minute from now; any nonzero interval repeats every intervalSeconds starting
            // after secondsDelay.
            if (secondsDelay == 0 && intervalSeconds == 0)
            {
                NotificationsManager.PostLocalNotification(title, text, id, data, profile);
            }
            else if (intervalSeconds == 0)
            {
                NotificationsManager.ScheduleNotification(DateTime.Now.AddSeconds(secondsDelay), title, text, id, data, profile);
            }
            else
            {
                NotificationsManager.ScheduleNotificationRepeating(DateTime.Now.AddSeconds(secondsDelay), intervalSeconds, title, text, id, data, profile);
            }
            return id;
        }

        public void CancelNotification(int notificationId)
        {
            NotificationsManager.CancelNotification(notificationId);
        }

        public void CancelAllNotifications()
        {
            NotificationsManager.CancelAllNotifications();
        }

        protected virtual void OnSendRegistrationId(string providerName, string registrationId)
        {
            RegistrationId = registrationId;
            OnRegistered(providerName, registrationId);
        }

        static int GetNextId()
        {
            // The first id ever returned is 0. The counter is not synchronized.
            int id = Math.Max(_uuid, UnityEngine.PlayerPrefs.GetInt(NextLocalIdOptionName, 0));
            // Taking the larger of memory and PlayerPrefs lets ids resume after a restart: with 7
            // saved and _uuid 0, this returns 7 and saves 8.
            _uuid = id + 1;
            UnityEngine.PlayerPrefs.SetInt(NextLocalIdOptionName, _uuid);
            // Flushes PlayerPrefs on each call, not only when the app quits.
            UnityEngine.PlayerPrefs.Save();
            return id;
        }

        protected virtual void OnRegistered(string providerName, string registrationId)
        {
            // Copies the delegate so the null check and the call see the same handler list.
            var handler = Registered;
            if (handler != null)
            {
                handler(providerName, registrationId);
            }
        }

        protected virtual void OnNotificationsReceived(IList<ReceivedNotification> receivedNotifications)
        {
            var handler = ReceivedNotification;
            if (handler != null)
            {
                // Wrapping happens only when there is a subscriber, and each call builds a new
                // list.
                var notifications = new List<INotificationData>();
                foreach (var notification in receivedNotifications)
                {
                    notifications.Add(new Notification(notification));
                }
                handler(notifications);
            }
        }

        protected virtual void OnNotificationClicked(ReceivedNotification receivedNotification)
        {
            var handler = NotificationClicked;
            if (handler != null)
            {
                handler(new Notification(receivedNotification));
            }
        }
    }
}
