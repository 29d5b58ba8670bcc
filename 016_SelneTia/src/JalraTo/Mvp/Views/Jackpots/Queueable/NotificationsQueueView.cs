/*
 * Displays notifications one at a time from a first-in, first-out list. A new notification is
 * shown at once when none is current and appended otherwise, and each completion of the current
 * one shows the next from the front. The presenter supplies the enabled flag and hears of each
 * addition and completion. Its actions-model notification flag is raised while one is shown and
 * lowered when the list drains or notifications are disabled. For example, adding A, B and C shows
 * A with [B, C] waiting; when A completes, B is shown.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Presenters.Notifications;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots.Queueable
{
    public class NotificationsQueueView : ViewBehaviour<NotificationsQueuePresenter>
    {
        private IQueueableNotification _currentNotification;
        private readonly List<IQueueableNotification> _notifications = new List<IQueueableNotification>();
        /// <summary>
        /// Only true when the presenter allows notifications, nothing is current and the list is
        /// non-empty, so reading index 0 is safe.
        /// </summary>
        private bool CanDisplayNotification
        {
            get { return Presenter.AreNotificationsEnabled && _currentNotification == null && _notifications.Count > 0; }
        }

        private void Awake()
        {
            Presenter.NotificationsEnabledChanged += OnNotificationsEnabledChanged;
        }

        private void OnNotificationsEnabledChanged(bool notificationsEnabled)
        {
            // Whether enabled or disabled, a current notification is unsubscribed and dropped;
            // only on disable is it destroyed if it supports that, otherwise deactivated.
            if (_currentNotification != null)
            {
                if (!notificationsEnabled)
                {
                    var destroyable = _currentNotification as IDestroyableNotification;
                    if (destroyable != null)
                    {
                        destroyable.Destroy();
                    }
                    else
                    {
                        _currentNotification.gameObject.SetActive(false);
                    }
                    
                    Presenter.ToggleNotificationFlagInActionsModel(false);
                }

                _currentNotification.OnCompleted -= OnCurrentNotificationCompleted;
                _currentNotification = null;
            }
            else if (_currentNotification == null && CanDisplayNotification)
            {
                ShowNotification(_notifications[0]);
                _notifications.RemoveAt(0);
            }
        }

        public void AddNotification(IQueueableNotification notification)
        {
            // Starts inactive until ShowNotification activates it; when nothing is current this
            // happens at once, without checking the enabled flag.
            notification.gameObject.SetActive(false);

            Presenter.CheckBlockForNewNotification(notification, false);

            if (_currentNotification == null)
            {
                ShowNotification(notification);
            }
            else
            {
                _notifications.Add(notification);
            }
        }

        private void ShowNotification(IQueueableNotification notification)
        {
            Presenter.ToggleNotificationFlagInActionsModel(true);
            
            // A null notification, or one whose GameObject is destroyed (Unity compares destroyed
            // objects equal to null), is skipped and the list head tried instead, recursively.
            if (notification != null && notification.gameObject != null)
            {
                _currentNotification = notification;
                _currentNotification.gameObject.SetActive(true);
                _currentNotification.OnCompleted += OnCurrentNotificationCompleted;
                _currentNotification.Show();
            }
            else if (CanDisplayNotification)
            {
                ShowNotification(_notifications[0]);
                _notifications.RemoveAt(0);
            }
        }

        private void OnCurrentNotificationCompleted(IQueueableNotification notification)
        {
            Presenter.CheckBlockForNewNotification(notification, true);
            
            // Unsubscribing here stops a second completion event from this notification from
            // advancing the list again.
            notification.OnCompleted -= OnCurrentNotificationCompleted;
            _currentNotification = null;
            if (CanDisplayNotification)
            {
                ShowNotification(_notifications[0]);
                _notifications.RemoveAt(0);
            }
            else
            {
                Presenter.ToggleNotificationFlagInActionsModel(false);
            }
        }

        public void RemoveFromQueue(IQueueableNotification notificationView)
        {
            if (_notifications.Contains(notificationView))
            {
                _notifications.Remove(notificationView);
            }
        }
    }
}
