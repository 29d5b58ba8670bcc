/*
 * Adapts the plugin's shared notifications bridge to INotifications. The constructor subscribes to
 * the bridge's events and passes on the settings, and Initialize must then be called to start the
 * bridge. Bridge callbacks are translated before they reach subscribers. A registration stores the
 * id and then raises Registered. Received and clicked notifications are wrapped in
 * NotificationData. Log messages go to Log at the matching level. Channel, scheduling, cancelling,
 * hiding, badge and enabled calls pass straight through to the bridge.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Notifications.Impl;
using SelneTia.CyleBex.Plugins.Notifications;

namespace SelneTia.CyleBex.Infrastructure.Notifications
{
  public class NotificationsClient : INotifications
  {
    /// <summary>
    /// Taken from the bridge's static Instance when the object is built, so every
    /// NotificationsClient talks to the same bridge.
    /// </summary>
    private readonly INotificationsBridge NotificationsManager = Plugins.Notifications.Impl.NotificationsBridge.Instance;
    /// <summary>
    /// Holds the wrapper for the most recently clicked notification. It is set in
    /// OnNotificationClicked.
    /// </summary>
    private INotificationData _data;
    /// <summary>
    /// Used by the overload that takes no channel id.
    /// </summary>
    private const string DefaultChannelId = "1";

    /// <summary>
    /// Handlers are attached before Settings is assigned, and this class never detaches them. Each
    /// client built adds another set of handlers to the one bridge.
    /// </summary>
    public NotificationsClient(NotificationSettings settings)
    {
      this.NotificationsManager.Registered += new Action<string, string>(this.OnSendRegistrationId);
      this.NotificationsManager.ReceivedNotifications += new Action<IList<Plugins.Notifications.INotificationData>>(this.OnNotificationsReceived);
      this.NotificationsManager.NotificationClicked += new Action<Plugins.Notifications.INotificationData>(this.OnNotificationClicked);
      this.NotificationsManager.MessageLogged += new Action<ErrorLevel, string>(this.OnLogMessage);
      this.NotificationsManager.Settings = settings;
    }

    public bool Initialize()
    {
      return this.NotificationsManager.Initialize();
    }

    /// <summary>
    /// Stays null until the bridge raises Registered, which triggers OnSendRegistrationId.
    /// </summary>
    public string RegistrationId { get; private set; }

    public byte[] RawDeviceToken
    {
      get
      {
        return this.NotificationsManager.RawDeviceToken;
      }
    }

    public event Action<string, string> Registered;

    public event Action<IList<INotificationData>> ReceivedNotification;

    public event Action<INotificationData> NotificationClicked;

    /// <summary>
    /// Maps the bridge's error levels onto Log. Any level not listed falls back to Debug.
    /// </summary>
    private void OnLogMessage(ErrorLevel errorLevel, string msg)
    {
      switch (errorLevel)
      {
        case ErrorLevel.Debug:
          Log.Debug(this, msg);
          break;
        case ErrorLevel.Info:
          Log.Info(this, msg);
          break;
        case ErrorLevel.Warn:
          Log.Warn(this, msg);
          break;
        case ErrorLevel.Error:
          Log.Error(this, msg);
          break;
        default:
          Log.Debug(this, msg);
          break;
      }
    }

    public bool Enabled
    {
      get
      {
        return this.NotificationsManager.Enabled;
      }
      set
      {
        this.NotificationsManager.Enabled = value;
      }
    }

    public int Badge
    {
      get
      {
        return this.NotificationsManager.Badge;
      }
      set
      {
        this.NotificationsManager.Badge = value;
      }
    }

    public void HideAllNotifications()
    {
      this.NotificationsManager.HideAllDeliveredNotifications();
    }

    public void CreateNotificationChannel(NotificationChannel channel)
    {
      this.NotificationsManager.CreateNotificationChannel(channel.Id, channel.Name, channel.Description, channel.Colour, channel.Importance, channel.Badges);
    }

    public void SetRemoteNotificationChannel(string id)
    {
      this.NotificationsManager.SetRemoteNotificationChannel(id);
    }

    public int ScheduleNotification(
      string channelId,
      string title,
      string text,
      IDictionary<string, string> data = null,
      string profile = null,
      int secondsDelay = 0)
    {
      // An out argument must be assigned by the callee, so the -1 is always replaced if the call
      // returns. The Try method's bool result is discarded, so the caller gets whatever id the
      // bridge wrote, even when scheduling did not succeed.
      int id = -1;
      this.NotificationsManager.TryScheduleLocalNotification(out id, channelId, title, text, data, profile, secondsDelay, true);
      return id;
    }

    public void CancelNotification(int notificationId)
    {
      this.NotificationsManager.CancelLocalNotification(notificationId);
    }

    public void CancelAllNotifications()
    {
      this.NotificationsManager.CancelAllLocalNotifications();
    }

    /// <summary>
    /// Goes on the default channel, "1", which the platform uses when no other is set. The bridge
    /// has no repeating notifications, so intervalSeconds is not passed on.
    /// </summary>
    public int ScheduleNotification(
      string title,
      string text,
      IDictionary<string, string> data = null,
      string profile = null,
      int secondsDelay = 0,
      int intervalSeconds = 0)
    {
      return this.ScheduleNotification(DefaultChannelId, title, text, data, profile, secondsDelay);
    }

    public void HideNotification(int notificationId)
    {
      this.NotificationsManager.HideNotification(notificationId);
    }

    /// <summary>
    /// RegistrationId is stored before Registered is raised, so handlers that read the property see
    /// the new value.
    /// </summary>
    protected virtual void OnSendRegistrationId(string providerName, string registrationId)
    {
      this.RegistrationId = registrationId;
      this.OnRegistered(providerName, registrationId);
    }

    protected virtual void OnRegistered(string providerName, string registrationId)
    {
      // Copying the delegate to a local before the null check keeps the check and the call on the
      // same handler list, even if a handler is removed in between.
      Action<string, string> registered = this.Registered;
      if (registered == null)
        return;
      registered(providerName, registrationId);
    }

    protected virtual void OnNotificationsReceived(IList<Plugins.Notifications.INotificationData> receivedNotifications)
    {
      // Returns before wrapping anything when no one is subscribed. Otherwise each call builds a
      // new list, wrapping the notifications in their received order.
      Action<IList<INotificationData>> receivedNotification = this.ReceivedNotification;
      if (receivedNotification == null)
        return;
      List<INotificationData> notificationDataList = new List<INotificationData>();
      foreach (Plugins.Notifications.INotificationData notification in (IEnumerable<Plugins.Notifications.INotificationData>) receivedNotifications)
        notificationDataList.Add(new NotificationData(notification));
      receivedNotification(notificationDataList);
    }

    protected virtual void OnNotificationClicked(Plugins.Notifications.INotificationData notificationData)
    {
      // The wrapper is stored and the log written even when no handler is subscribed, unlike the
      // received-notifications path, which exits first.
      NotificationData notificationData1 = new NotificationData(notificationData);
      this._data = notificationData1;
      Log.Debug(this, "OnNotificationClicked");
      Action<INotificationData> notificationClicked = this.NotificationClicked;
      if (notificationClicked == null)
        return;
      notificationClicked(notificationData1);
    }
  }
}
