/*
 * A debug command that waits a 3.0 timeout on the CoroutineScheduler singleton and then feeds the
 * jackpots model a WapJackpotPush. The push's win info has a null multiplier, and its GameId
 * alternates between 15 and 1 as WapJackpotWinInfo instances are created.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Mvp.Models.Jackpots;
using SelneTia.Framework.Debugging;
using SelneTia.Framework.Utility.Timer;
using SelneTia.Framework.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    public class FakeWapJackpotNotificationDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Notifications", Description = "Fake single jackpot notification")]
        public void FakeWapJackpotNotification()
        {
            SingletonBehaviour<CoroutineScheduler>.Instance.SetTimeout(ShowNotification, 3.0f);
        }

        void ShowNotification()
        {
            var jackpotsModel = Get<ICashmanJackpotsModel>();
            jackpotsModel.FakeJackpotWinPush(new WapJackpotPush());
        }
    }
}
