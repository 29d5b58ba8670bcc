/*
 * A view that receives a Notification through SetData; the interface declares no other members.
 */
using SelneTia.JalraTo.Mvp.Views.Notifications.Factory;
using SelneTia.Framework.Mvp.Views;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    public interface INotificationView
    {
        void SetData(Notification notification);
    }
}
