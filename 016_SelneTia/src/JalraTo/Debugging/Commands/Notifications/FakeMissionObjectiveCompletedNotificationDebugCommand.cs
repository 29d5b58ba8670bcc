/*
 * A Notifications debug command that waits a 3.0 timeout on the CoroutineScheduler singleton and
 * then asks the notifications model to show a mission notification, passing true.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Mvp.Models.Notifications;
using SelneTia.Framework.Debugging;
using SelneTia.Framework.Utility.Timer;
using SelneTia.Framework.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    public class FakeMissionObjectiveCompletedNotificationDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Notifications", Name = "ObjectiveCompletedNotification")]
        public void FakeObjectiveCompeltedNotificaiton()
        {
            SingletonBehaviour<CoroutineScheduler>.Instance.SetTimeout(ShowNotification, 3.0f);
        }

        /// <summary>
        /// The model is fetched here inside the callback, so the lookup happens when the timeout
        /// fires and not when the command runs.
        /// </summary>
        void ShowNotification()
        {
            var notifModel = Get<ICashmanNotificationsModel>();
            notifModel.ShowMissionNotification(true);
        }
    }
}
