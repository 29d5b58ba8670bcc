/*
 * Text sources for notifications. Every variant supplies body text, and INotificationDetails adds
 * a header. The two multiplier variants differ in whether the multiplier may be absent.
 */
using System;

namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory.Utils
{
    public interface INotificationDetails : INotificationDetailsBody
    {
        string GetHeaderText();
    }

    public interface INotificationDetailsMultiplier : INotificationDetails, INotificationDetailsBody
    {
        Nullable<long> Multiplier { get; }
    }

    public interface INotificationDetailsBodyMultiplier : INotificationDetailsBody
    {
        long Multiplier { get; }
    }

    public interface INotificationDetailsBody
    {
        string GetBodyText();
    }
}
