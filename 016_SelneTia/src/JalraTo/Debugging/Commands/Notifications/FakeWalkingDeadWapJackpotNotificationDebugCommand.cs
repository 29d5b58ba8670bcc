/*
 * A debug command registered as TWD2_Jackpot. After a 3.0 timeout on the CoroutineScheduler
 * singleton, it gives the jackpots model a WalkingDeadJackpotPush. That push is typed Wap and uses
 * WapJackpotTier, but carries its own win info with GameId 36 and multiplier 3.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Mvp.Models.Jackpots;
using SelneTia.Framework.Debugging;
using SelneTia.Framework.Utility.Timer;
using SelneTia.Framework.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    public class FakeWalkingDeadWapJackpotNotificationDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Notifications", Description = "Fake Walking dead 2 jackpot notification", Name = "TWD2_Jackpot")]
        public void FakeWalkingDeadWapJackpotNotification()
        {
            SingletonBehaviour<CoroutineScheduler>.Instance.SetTimeout(ShowNotification, 3.0f);
        }

        void ShowNotification()
        {
            var jackpotsModel = Get<ICashmanJackpotsModel>();
            jackpotsModel.FakeJackpotWinPush(new WalkingDeadJackpotPush());
        }
    }
}
