/*
 * A notification carrying a policy type as an enum value.
 */
using System;


namespace SelneTia.Framework.Mvp.Models.Notifications
{
    public interface INotification
    {
        Enum PolicyType { get; }
    }
}
