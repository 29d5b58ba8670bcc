/*
 * Carries the piggy bank's current balance percentage, already as a string, tagged with
 * PiggyBankPolicy so it uses the piggy-bank queue.
 */
namespace SelneTia.JalraTo.Mvp.Models.Notifications
{
    public class CashmanPiggyBankNotification : AbstractCashmanNotification, ICashmanPiggyBankNotification
    {
        public CashmanPiggyBankNotification(string currentPercentageBalance)
            :base(CashmanNotificationPolicyTypes.PiggyBankPolicy)
        {
            CurrentPercentageBalance = currentPercentageBalance;
        }

        public string CurrentPercentageBalance { get; private set; }
    }
}
