/*
 * Builds a jackpot win Notification as a promise from win info, a high-roller flag and the game
 * configuration. It also takes a callback that receives a Notification on dismissal.
 */
using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Jackpots.v2;

namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory
{
    public interface IJackpotWinNotificationFactory
    {
        IPromise<Notification> CreateJackpotWinNotification(
            IWinInfoNotification winInfoNotification,
            bool isHighRoller,
            IGameConfiguration game,
            Action<Notification> onDismissCallback);
    }
}
