/*
 * Wraps a jackpot win-info notification so it can pass through the notifications model, tagged
 * with OtherPlayerPolicy and so queued with bonus wins.
 */
using SelneTia.CyleBex.Integration.Jackpots.v2;
using SelneTia.Framework.Mvp.Models.Notifications;

namespace SelneTia.JalraTo.Mvp.Models.Notifications
{
    public class CashmanJackpotWinNotification : AbstractCashmanNotification, ICashmanJackpotWinNotification
    {
        public CashmanJackpotWinNotification(IWinInfoNotification winInfo)
            :base(CashmanNotificationPolicyTypes.OtherPlayerPolicy)
        {
            WinInfoNotification = winInfo;
        }

        public IWinInfoNotification WinInfoNotification { get; private set; }
    }
}
