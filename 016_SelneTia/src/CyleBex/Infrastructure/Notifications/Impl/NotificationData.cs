/*
 * Wraps a plugin notification and exposes its fields through the infrastructure interface. Every
 * property reads through to the wrapped object on each access, so nothing is copied.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Plugins.Notifications;

namespace SelneTia.CyleBex.Infrastructure.Notifications.Impl
{
  public class NotificationData : INotificationData
  {
    private readonly Plugins.Notifications.INotificationData _notification;
    /// <summary>
    /// One dictionary shared by every wrapper whose notification has no user data. Anything added
    /// to it is seen through all of those wrappers.
    /// </summary>
    private static readonly IDictionary<string, string> Empty = new Dictionary<string, string>();

    public NotificationData(Plugins.Notifications.INotificationData notification)
    {
      this._notification = notification;
    }

    public string Title
    {
      get
      {
        return this._notification.Title;
      }
    }

    public string Text
    {
      get
      {
        return this._notification.Text;
      }
    }

    public int Id
    {
      get
      {
        return this._notification.Id;
      }
    }

    public IDictionary<string, string> UserData
    {
      get
      {
        // A null UserData from the plugin comes back as the shared empty dictionary, so callers
        // can enumerate it without a null check.
        return this._notification.UserData ?? NotificationData.Empty;
      }
    }

    public string Profile
    {
      get
      {
        return this._notification.Profile;
      }
    }
  }
}
