using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Notifications;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Views.Jackpots.Queueable;
using JalraTo.Mvp.Views;
using SelneTia.Framework.Utilities;
using System;

namespace SelneTia.JalraTo.Mvp.Presenters.Notifications
{
    public class NotificationsQueuePresenter : PresenterBehaviour
    {
        /// <summary>
        /// Triggered when the notifications flag changes in the NotificationsModel
        /// The parameter is the new value AreNotificationsEnabled
        /// </summary>
        public event Action<bool> NotificationsEnabledChanged;


        protected ICashmanNotificationsModel NotificationModel
        {
            get { return Locator.Get<ICashmanNotificationsModel>(); }
        }
        
        protected ActionsModel ActionsModel
        {
            get { return Locator.Get<ActionsModel>(); }
        }
        
        public bool AreNotificationsEnabled
        {
            get
            {
                return NotificationModel.IsEnabled;
            }
        }

        /// <summary>
        /// Checks if the notification that is about to display or has been disposed is a level up notification.
        /// If yes it enables or disables the game notification display.
        /// </summary>
        /// <param name="notification">The notification that shows or has been disposed</param>
        /// <param name="hasbeenDisposed">Boolean to define if the notification has been disposed or is about to show</param>
        public void CheckBlockForNewNotification(IQueueableNotification notification, bool hasbeenDisposed = false)
        {
            if (notification is LevelUpNotificationView)
            {
                EnableGameNotificationDisplay(hasbeenDisposed);
            }
        }

        public void EnableGameNotificationDisplay(bool value)
        {
            if(value)
			{
                ApplicationFlowModel.EnableNotificationDisplay();
            }
            else
            {
                ApplicationFlowModel.DisableNotificationDisplay();
            }
        }
        
        private void Awake()
        {
            NotificationModel.AreNotificationsEnabled.OnChange += HandleNotificationsEnabledChanged;
        }

        private void OnDestroy()
        {
            NotificationModel.AreNotificationsEnabled.OnChange -= HandleNotificationsEnabledChanged;
            // Leaves the action queue unblocked when this component is destroyed.
            ToggleNotificationFlagInActionsModel(false); //Clear the action flag
        }

        private void HandleNotificationsEnabledChanged(bool notificationsEnabled)
        {
            NotificationsEnabledChanged.Call(notificationsEnabled);
        }
        
        /// <summary>
        /// True blocks the actions queue for in-game notifications, and false unblocks it.
        /// </summary>
        public void ToggleNotificationFlagInActionsModel(bool disable)
        {
			if (disable)
			{
                ActionsModel.SetDisabledFlag(ActionsQueueDisabledFlag.InGameNotification);
            }
            else
			{
                ActionsModel.ClearDisabledFlag(ActionsQueueDisabledFlag.InGameNotification);
            }
        }
    }
}
