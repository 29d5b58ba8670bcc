/*
 * Unity component that attaches the notifications service to a GameObject and forwards every
 * member to it. The service is built on first access from the sibling Atlas and data router
 * components, the infrastructure notifications instance and a new clock, with enable-on-install
 * turned on. It is obtained through CoreTechSingleton and cached. Awake reads it, so its router
 * subscriptions exist from wake-up.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Notifications.Impl;
using SelneTia.CyleBex.Integration.Routing;
using UnityEngine;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Infrastructure.Notifications;

namespace SelneTia.CyleBex.Integration.Notifications
{
    /// <summary>
    /// Unity adds the Atlas, data router and Scheduler components alongside this one, so the
    /// GetComponent calls in Service find them.
    /// </summary>
    [RequireComponent(typeof(AtlasComponent))]
    [RequireComponent(typeof(DataRouterComponent))]
    [RequireComponent(typeof(Scheduler))]
    public class NotificationsComponent : MonoBehaviour, INotificationsService
    {
        private INotificationsService _service;
        /// <summary>
        /// Adding or removing a handler reads Service, so it can create the service even before
        /// Awake.
        /// </summary>
        public event Action<string, string> Registered
        {
            add { Service.Registered += value; }
            remove { Service.Registered -= value; }
        }
        public event Action<INotificationData> NotificationClicked
        {
            add { Service.NotificationClicked += value; }
            remove { Service.NotificationClicked -= value; }
        }
        public INotificationsService Service
        {
            get
            {
                // GetComponent runs inside the factory, so the sibling components must already be
                // attached when Service is first read.
                return _service ?? (_service = CoreTechSingleton.GetOrAddSingletonObject(() => 
                    new NotificationsService(
                        GetComponent<AtlasComponent>().Service,
                        GetComponent<DataRouterComponent>().Service,
                        Infrastructure.Notifications.Service.Instance,
                        new Core.Types.Time(),
                        true)));
            }
        }

        private void Awake()
        {
            // Reading Service here makes the service listen for init, install and token data from
            // wake-up rather than from first use.
            Log.Info(Service, "Initializing Notifications service");
        }

        public bool Enabled
        {
            get { return Service.Enabled; }
            set { Service.Enabled = value; }
        }

        public string RegistrationId { get { return Service.RegistrationId; } }
        public int Badge { get { return Service.Badge; } set { Service.Badge = value; } }
        /// <summary>
        /// The defaults match the service's own overload, so callers get the same values through
        /// either.
        /// </summary>
        public bool TryScheduleNotification(out int id, string title, string text, IDictionary<string, string> data = null,
            string profile = null, int secondsDelay = 0, int intervalSeconds = 0)
        {
            return Service.TryScheduleNotification(out id, title, text, data, profile, secondsDelay, intervalSeconds);
        }

        public bool TryScheduleNotification(out int id, string title, string text, IDictionary<string, string> data,
            string profile, int secondsDelay, string localisedTitle, string localisedText)
        {
            return Service.TryScheduleNotification(out id, title, text, data, profile, secondsDelay, localisedTitle, localisedText);
        }

        public void CancelNotification(int notificationId)
        {
            Service.CancelNotification(notificationId);
        }

        public void HideNotification(int notificationId)
        {
            Service.HideNotification(notificationId);
        }

        public void CancelAllNotifications()
        {
            Service.CancelAllNotifications();
        }

        public void HideAllNotifications()
        {
            Service.HideAllNotifications();
        }

    }
}
