/*
 * Notifications model that extends INotificationsModel with a maximum count, a bindable enabled
 * flag, one Show method for each notification kind and a call that clears the current slot's
 * notifications. The Show methods take plain values, such as a win info, a bool, a game
 * configuration or a string, rather than notification objects.
 */
using SelneTia.CyleBex.Integration.Jackpots.v2;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Notifications;

namespace SelneTia.JalraTo.Mvp.Models.Notifications
{
    public interface ICashmanNotificationsModel : INotificationsModel
    {
        uint MaximumNotifications { get; }
        BindableProperty<bool> AreNotificationsEnabled { get; }

        void ShowJackpotWinNotification(IWinInfoNotification winInfoNotification);
        void ShowJackpotQualifyingNotification(bool value);
        void ShowJackpotDisabledNotification(IGameConfiguration value);
        void ShowBonusWinNotification(IRewardBonusWinInfo value);
        void ShowMissionNotification(bool isObjectiveCompleted);
        void ShowPiggyBankNotification(string currentPercentageBalance);
        void ClearCurrentSlotNotifications();
    }
}
