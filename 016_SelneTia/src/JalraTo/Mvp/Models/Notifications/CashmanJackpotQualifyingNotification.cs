/*
 * Carries a jackpot qualifying flag, tagged with CurrentGameJackpotPolicy so it competes with
 * disabled-jackpot notices for one slot.
 */
namespace SelneTia.JalraTo.Mvp.Models.Notifications
{
    public class CashmanJackpotQualifyingNotification : AbstractCashmanNotification, ICashmanJackpotQualifyingNotification
    {
        public CashmanJackpotQualifyingNotification(bool isQualifying)
            :base(CashmanNotificationPolicyTypes.CurrentGameJackpotPolicy)
        {
            IsQualifying = isQualifying;
        }

        public bool IsQualifying { get; private set; }
    }
}
