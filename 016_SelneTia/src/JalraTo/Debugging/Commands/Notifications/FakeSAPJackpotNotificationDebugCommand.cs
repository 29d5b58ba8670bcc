/*
 * A debug command that waits a 3.0 timeout on the CoroutineScheduler singleton and then hands a
 * new SAPJackpotPush to the jackpots model. That push creates its SAP win info, SAP winning tier
 * and tier descriptor only when the model first reads them.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Mvp.Models.Jackpots;
using SelneTia.Framework.Debugging;
using SelneTia.Framework.Utility.Timer;
using SelneTia.Framework.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    public class FakeSAPJackpotNotificationDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Notifications", Name = "SAP_Jackpot")]
        public void FakeSAPJackpotNotification()
        {
            SingletonBehaviour<CoroutineScheduler>.Instance.SetTimeout(ShowNotification, 3.0f);
        }

        void ShowNotification()
        {
            var jackpotsModel = Get<ICashmanJackpotsModel>();
            jackpotsModel.FakeJackpotWinPush(new SAPJackpotPush());
        }
    }
}
