/*
 * Wraps a platform notifications client to schedule, hide and cancel local notifications and to
 * report push data to the Atlas service. Until the data router delivers init data,
 * clicked-notification payloads are held and the push token is not sent. Once init data arrives,
 * the token is sent and any held payload is flushed. Event subscriptions and settings pass
 * straight through to the client. When built with enableOnInstall, install data from the router
 * switches notifications on.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.Infrastructure.Notifications;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Types;

namespace SelneTia.CyleBex.Integration.Notifications.Impl
{
    internal class NotificationsService : INotificationsService
    {
        private const string PushTokenKey = "push_token";
        private readonly IAtlasService _atlas;
        private readonly IDataRouterService _router;
        private readonly INotifications _notifications;
        /// <summary>
        /// Set by the first init data. It decides whether clicks and tokens go to Atlas now or
        /// wait.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Holds only the latest click received before init; a second early click replaces the
        /// first.
        /// </summary>
        private IDictionary<string, string> _payload;

        /// <summary>
        /// The notifications come from the client given; the time is the shared clock.
        /// </summary>
        public NotificationsService(IAtlasService atlas, IDataRouterService router, INotifications notifications, ITime time, bool enableOnInstall = false)
        {
            _atlas = atlas;
            _router = router;
            _notifications = notifications;
            _router.Subscribe<IInitData>(OnInitData);

            _notifications.Registered += OnPushTokenReady;
            // Clicks after init go to Atlas at once, while earlier ones wait in _payload for
            // OnInitData.
            _notifications.NotificationClicked += data =>
            {
                if (_isInitialized)
                {
                    _atlas.SendMobilePayload(data.UserData);
                }
                else
                {
                    _payload = data.UserData;
                }
            };
            
            Log.Debug(this, "PushNotifications are {0}abled", _notifications.Enabled ? "en" : "dis");
            if (enableOnInstall)
            {
                // Each install data message sets Enabled to true, whatever its value was before.
                _router.Subscribe<IInstallData>(data =>
                {
                    _notifications.Enabled = true;
                });
            }
        }
        
        /// <summary>
        /// Handlers go straight onto the client's event; this service keeps no list of its own.
        /// </summary>
        public event Action<string, string> Registered
        {
            add { _notifications.Registered += value; }
            remove { _notifications.Registered -= value; }
        }

        public event Action<INotificationData> NotificationClicked
        {
            add { _notifications.NotificationClicked += value; }
            remove { _notifications.NotificationClicked -= value; }
        }

        public bool Enabled
        {
            get { return _notifications.Enabled; }
            set { _notifications.Enabled = value; }
        }

        /// <summary>
        /// A null or empty registration id from the client is reported as an empty string.
        /// </summary>
        public string RegistrationId { get {return string.IsNullOrEmpty(_notifications.RegistrationId) 
                    ? string.Empty 
                    : _notifications.RegistrationId; }}
        
        public int Badge { get { return _notifications.Badge; } set { _notifications.Badge = value; } }

        public bool TryScheduleNotification(out int id, string title, string text, IDictionary<string, string> data = null, 
            string profile = null,
            int secondsDelay = 0,
            int intervalSeconds = 0)
        {
            // id stays 0 when scheduling is refused because title or text is null or empty.
            // Otherwise it is whatever the client returns.
            id = 0;
            if (string.IsNullOrEmpty(title) || string.IsNullOrEmpty(text))
            {
                return false;
            }

            id = _notifications.ScheduleNotification(title, text, data, profile, secondsDelay, intervalSeconds);
            Log.Info(this, "Scheduling local notification with id {0}", id);
            return true;
        }

        public bool TryScheduleNotification(out int id, string title, string text, IDictionary<string, string> data,
            string profile, int secondsDelay, string localisedTitle, string localisedText)
        {
            // Non-empty localised strings take the place of the plain ones. No intervalSeconds is
            // passed, so the default 0 is used.
            return TryScheduleNotification(out id,
                string.IsNullOrEmpty(localisedTitle) ? title : localisedTitle,
                string.IsNullOrEmpty(localisedText) ? text : localisedText,
                data, profile, secondsDelay);
        }

        public void CancelNotification(int notificationId)
        {
            _notifications.CancelNotification(notificationId);
        }

        public void HideNotification(int notificationId)
        {
            _notifications.HideNotification(notificationId);
        }

        public void CancelAllNotifications()
        {
            _notifications.CancelAllNotifications();
        }

        public void HideAllNotifications()
        {
            _notifications.HideAllNotifications();
        }

        #region Push Token
        private void OnInitData(IInitData data)
        {
            _isInitialized = true;
            // Unsubscribes so later init data does not resend the token or flush again.
            _router.Unsubscribe<IInitData>(OnInitData);

            // The flag is already set, so this call really sends, and later clicks go straight to
            // Atlas.
            SavePushToken();

            if (_payload != null)
            {
                _atlas.SendMobilePayload(_payload);
                _payload = null;
            }
        }

        private void OnPushTokenReady(string providerName, string registrationId)
        {
            SavePushToken();
        }

        /// <summary>
        /// Sends the current registration id under push_token, and does nothing before init.
        /// OnInitData calls it again, so a token that arrived early is still sent.
        /// </summary>
        private void SavePushToken()
        {
            if (_isInitialized)
            {
                _atlas.SendMobilePayload(new Dictionary<string, string>
                {
                    { PushTokenKey, RegistrationId }
                });
            }
        }
        #endregion
    }
}
