/*
 * Carries the id of a game whose jackpot is disabled, tagged with CurrentGameJackpotPolicy so it
 * shares the unique current-game slot with qualifying notifications.
 */
using SelneTia.Framework.Mvp.Models.Notifications;

namespace SelneTia.JalraTo.Mvp.Models.Notifications
{
    public class CashmanJackpotDisabledNotification : AbstractCashmanNotification, ICashmanJackpotDisabledNotification
    {
        #region Constructors

        public CashmanJackpotDisabledNotification(int gameId)
            :base(CashmanNotificationPolicyTypes.CurrentGameJackpotPolicy)
        {
            GameId = gameId;
        }

        #endregion

        public int GameId { get; private set; }
    }
}
