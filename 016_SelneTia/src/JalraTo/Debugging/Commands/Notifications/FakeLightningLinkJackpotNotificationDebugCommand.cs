/*
 * A Notifications debug command that does nothing at once. It schedules ShowNotification on the
 * CoroutineScheduler singleton with a 3.0 timeout, and only then sends a fake Lightning Link
 * jackpot push to the jackpots model.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Mvp.Models.Jackpots;
using SelneTia.Framework.Debugging;
using SelneTia.Framework.Utility.Timer;
using SelneTia.Framework.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    public class FakeLightningLinkJackpotNotificationDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Notifications", Name = "SingleJackpot")]
        public void FakeLightningLinkJackpotNotification()
        {
            SingletonBehaviour<CoroutineScheduler>.Instance.SetTimeout(ShowNotification, 3.0f);
        }

        /// <summary>
        /// The model is looked up inside the callback, so Get runs when the timeout fires and not
        /// when the command is invoked.
        /// </summary>
        void ShowNotification()
        {
            var jackpotsModel = Get<ICashmanJackpotsModel>();
            jackpotsModel.FakeJackpotWinPush(new LightningLinkJackpotPush());
        }
    }
}
