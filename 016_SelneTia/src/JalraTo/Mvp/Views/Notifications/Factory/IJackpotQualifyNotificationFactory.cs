/*
 * Builds jackpot notifications as promises. The qualifying one is shaped by the high-roller,
 * scalable, scale factor and display type inputs, and the disabled one takes no inputs.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory
{
    public interface IJackpotQualifyNotificationFactory
    {
        IPromise<Notification> CreateJackpotQualifyingNotification(
            bool qualifyingForJackpot, bool isHighRoller, bool isJackpotScalable, long scaleFactor, JackpotDisplayType jackpotDisplayType);
        IPromise<Notification> CreateJackpotDisabledNotification();
    }
}
