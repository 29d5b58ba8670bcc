/*
 * Builds a piggy bank Notification promise from a balance percentage passed as a string.
 */
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory
{
    public interface IPiggyBankNotificationFactory
    {
        IPromise<Notification> CreatePiggyBankNotification(string currentPercentageBalance);
    }
}
