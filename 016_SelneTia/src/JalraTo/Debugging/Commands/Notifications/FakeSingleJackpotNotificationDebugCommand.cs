/*
 * Two Notifications debug commands share one ShowNotification path. Each schedules a 3.0 timeout
 * on the CoroutineScheduler singleton, and when the timeout fires it passes a new fake push to the
 * jackpots model's FakeJackpotWinPush. One sends a SingleJackpotPush and the other sends its
 * mystery-gift subclass.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Mvp.Models.Jackpots;
using SelneTia.CyleBex.Integration.Jackpots.v2;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.Framework.Debugging;
using SelneTia.Framework.Utility.Timer;
using SelneTia.Framework.Utilities;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    public class FakeSingleJackpotNotificationDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Notifications", Name = "SingleJackpot")]
        public void FakeSingleJackpotNotification()
        {
            // The push is built inside the lambda, so it is constructed only when the timeout
            // fires, and each invocation gets its own instance.
            SingletonBehaviour<CoroutineScheduler>.Instance.SetTimeout(() => ShowNotification(new SingleJackpotPush()), 3.0f);
        }

        [CommandHandler(Group = "Notifications", Name = "MysteryGiftJackpot")]
        public void FakeMysteryGiftJackpotNotification()
        {
            SingletonBehaviour<CoroutineScheduler>.Instance.SetTimeout(() => ShowNotification(new MysteryGiftSingleJackpotPush()), 3.0f);
        }

        /// <summary>
        /// Takes any IWinInfoNotification, so both commands reuse it, and the model is resolved at
        /// callback time.
        /// </summary>
        void ShowNotification(IWinInfoNotification winInfoNotification)
        {
            var jackpotsModel = Get<ICashmanJackpotsModel>();
            jackpotsModel.FakeJackpotWinPush(winInfoNotification);
        }
    }
}
