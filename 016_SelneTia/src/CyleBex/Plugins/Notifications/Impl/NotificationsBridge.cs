using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace SelneTia.CyleBex.Plugins.Notifications.Impl
{
    public class NotificationsBridge : MonoBehaviour, INotificationsBridge
	{
        private const string EnabledOptionName = "NOTIFICATIONS_ENABLED";
        private const string NextLocalIdOptionName = "NOTIFICATIONS_NEXT_LOCAL_ID";
		/// <summary>
		/// Built during static initialisation, which creates and keeps a GameObject; touching any
		/// static member of this class creates it.
		/// </summary>
		public static readonly INotificationsBridge Instance = NotificationsBridge.CreateBridge();

        public event Action<ErrorLevel, string> MessageLogged;
        public INotificationSettings Settings
        {
            get
			{
				return _settings;
			}

			set 
			{
				_settings = value;
			
				// The saved PlayerPrefs value wins over EnableOnStart; the settings flag only
				// applies when nothing has been saved yet. A saved 0 leaves the bridge as it was
				// and skips Initialize.
				if (PlayerPrefs.GetInt(EnabledOptionName, Convert.ToInt32(_settings.EnableOnStart)) == 0)
				{
					return;
				}

				OnLogMessage(ErrorLevel.Message, "Forcing notifications enable on start");
				// Enabled must be set before Initialize, which logs an error and returns false
				// while disabled.
				Enabled = true;
				Initialize();
			}
        }

        public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		/// <summary>
		/// Every Java call in this class goes through this class name, so it must match the Java
		/// side exactly.
		/// </summary>
		public static AndroidJavaClass notificationsManager = new AndroidJavaClass("com.selnetia.android.NotificationsApi");
		
		/// <summary>
		/// Cancels a local notification.
		/// </summary>
		/// <param name="notificationId">Notification to cancel.</param>
		public void CancelLocalNotification(int notificationId)
		{			
			try 
			{
				notificationsManager.CallStatic("cancelLocalNotification", notificationId);
			}
			catch (AndroidJavaException exception) 
			{
				OnLogMessage(ErrorLevel.Error, exception.Message);
			}
		}
		
        /// <summary>
        /// Creates a notification channel. A channel must be created for every separate group of notifications.
        /// </summary>
        /// <param name="id">The notification channel's unique ID. The channel must be registered with your application prior to sending a push notification.</param>
        /// <param name="channelName">The channel's name.</param>
        /// <param name="description">A description of the channel to be displayed by the OS.</param>
        /// <param name="colourArgb">A hex colour to be set as the colour of all notifications issued on the notification channel. For example 0xFFFF0000 for red.</param>
        /// <param name="importance">The notification channel's importance level. Determines how intrusive notifications are.</param>
        /// <param name="badges">If true, a notification from the channel will show on the app's launcher icon.</param> 
        public void CreateNotificationChannel(string id, string channelName, string description, int colourArgb, ImportanceLevel importance, bool badges)
        {
            try
            {
                // The importance enum travels as its int value, so its numbering must stay the
                // same as the Java side.
                notificationsManager.CallStatic("createNotificationChannel", id, channelName, description, colourArgb, (int)importance, badges);
            }
            catch (AndroidJavaException exception) 
            {
                OnLogMessage(ErrorLevel.Error, exception.Message);
            }
        }

        /// <summary>
        /// Sets the default notification channel to use when notificatons are received remotely. If not set, the default is channel 1.
        /// </summary>
        /// <param name="id">Id of a previously registered notification channel.</param>
        public void SetRemoteNotificationChannel(string id)
        {
			try 
			{
				notificationsManager.CallStatic("setRemoteNotificationChannel", id);
			}
			catch (AndroidJavaException exception) 
			{
				OnLogMessage(ErrorLevel.Error, exception.Message);
			}
        }

        /// <summary>
        /// Schedules a local notification.
        /// </summary>
        /// <param name="channelId">The id of the notification channel through which this notification will be delivered.</param>
        /// <param name="title">The notification's title.</param>
        /// <param name="text">The notification's message.</param>
        /// <param name="userData">Userdata to be sent with notification.</param>
        /// <param name="profile">The notification profile to use when showing the notification.</param>
        /// <param name="secondsDelay">Number of seconds before notification is shown.</param>
        /// <param name="restoreOnReboot">Whether or not to reschedule the notification after a system reboot.</param>
        /// <returns>If the notification was succesfully scheduled,</returns>
        public bool TryScheduleLocalNotification(out int id, string channelId, string title, string text, IDictionary<string,string> userData = null, 
            string profile = null, int secondsDelay = 0, bool restoreOnReboot = true)
        {
            // id is -1 whenever false is returned before an id is taken. On a Java failure the id
            // taken stays in id and is not reused.
            id = -1;

            if (_enabled)
            {
                // Ids come from a counter shared by all callers that is saved in PlayerPrefs,
                // so it continues across launches. It is separate from the push id counter.
                id = GetNextId();
                
                try 
                {
                    // The native map is disposed as soon as the call returns, so Java must not
                    // keep a reference to it.
                    using (var map = NativeHashMapHelper.ConvertDictionaryToPlatformNative(userData))
                    {
                        // The caller's restoreOnReboot is honoured only when the settings default
                        // is on; otherwise false is always sent.
                        notificationsManager.CallStatic("scheduleLocalNotification", secondsDelay, channelId, title, text, id, profile, map, Settings.RestoreNotificationsOnRebootByDefault ?  restoreOnReboot : false);
                    }
                }
                catch (AndroidJavaException exception) 
                {
                    OnLogMessage(ErrorLevel.Error, exception.Message);
                    return false;
                }
                
                return true;   
            }            

            OnLogMessage(ErrorLevel.Message, "Trying to schedule a local notification when NotificationsBridge is disabled");
            return false;
        }

        /// <summary>
        /// Cancels all locally scheduled notifications.
        /// </summary>
        public void CancelAllLocalNotifications()
        {
            try
            {
                notificationsManager.CallStatic("cancelAllLocalNotifications");
            }
            catch (AndroidJavaException exception) 
            {
                OnLogMessage(ErrorLevel.Error, exception.Message);
            }
        }

        /// <summary>
        /// Cancels all remote notifications currently in the notification tray. Has no effect on currently scheduled local notifications.
        /// </summary>
        public void HideAllDeliveredNotifications()
        {
            // Unlike the other calls, a Java exception here is not caught and reaches the caller.
            notificationsManager.CallStatic("hideAllDeliveredNotifications");
        }

        /// <summary>
        /// Cancels a remote notification currently in the notification tray.
        /// </summary>
        /// <param name="id">The remote notification to withdraw</param>
        public void HideNotification(int id)
        {
            try
            {
                notificationsManager.CallStatic("hideNotification", id);
            }
            catch (AndroidJavaException exception) 
            {
                OnLogMessage(ErrorLevel.Error, exception.Message);
            }
        }
		
        /// <summary>
        /// The platform registration token.
        /// </summary>
        public byte[] RawDeviceToken
        {
            get 
            {
				// Null until registration succeeds; the token text is sent as UTF-8 bytes and is
				// not hex-decoded.
				return RegistrationId == null ? null : Encoding.UTF8.GetBytes(RegistrationId);
            }
        }

        /// <summary>
        /// Registration id retrieved from platform
        /// </summary>
        public string RegistrationId { get; private set; }
        
        /// <summary>
        /// Calls native method to initialize Notifications Bridge.
        /// </summary>      
        private void RegisterForNotifications()
        {
			var senderId = Settings.GoogleSenderId ?? string.Empty;
			
			try 
			{
				// The bool result of the Java call is ignored. Enabled is saved only when the call
				// does not throw.
				notificationsManager.CallStatic<bool>("registerForNotifications", senderId);
				// This reads Unity's lowercase enabled flag for the component, not the Enabled
				// property.
				PlayerPrefs.SetInt(EnabledOptionName,  enabled ? 1 : 0);
			}
			catch (AndroidJavaException exception) 
			{ 
				OnLogMessage(ErrorLevel.Error, exception.Message);
			}
        }       
        
        /// <summary>
        /// Remote registration completed with success.
        /// </summary>
        /// <param name="deviceTokenInfo">registration string with format &quot;x,y&quot; where x is
        /// the provider type and y is the identifier provided.</param>
        public void didRegisterForRemoteNotifications(string deviceTokenInfo)
        {
            // Element 0 must cast to Provider and element 1 holds the token string, so an entry
            // that is too short or of the wrong type throws here.
            var notificationData = RegistrationInfoCreator(new StringReader(deviceTokenInfo));
            var provider = (Provider)notificationData[0];
            var token = notificationData[1] as string;

            RegistrationId = token;
            
            // The token is logged in full through MessageLogged.
            OnLogMessage(ErrorLevel.Message, String.Concat("NotificationsBridge didRegister provider=",
              provider, " token=", token));
            OnRegistered(provider, token);
        }
        
        /// <summary>
        /// Remote registration failed with error description.
        /// </summary>
        public void didFailToRegisterForRemoteNotifications(string errorDescription)
        {
            OnLogMessage(ErrorLevel.Error, "NotificationsBridge registration error = " + errorDescription);
            OnRegistrationError(errorDescription);
        }
		
        /// <summary>
        /// This method is called from platform in response to a remote push notification.
        /// </summary>
        /// <param name="jsonUserData">NotificationData object as a JSON string.</param>
        public void didReceiveRemoteNotification(string jsonUserData)
        {            
            OnLogMessage(ErrorLevel.Message, "didReceiveRemoteNotification json = " +
                (jsonUserData ?? "null"));
            
            // JSON is parsed only when someone listens; a null payload is parsed as an empty
            // string.
            if (NotificationClicked != null)
            {
                // parse json into data set
                var notificationData = NotificationCreator(
                    new StringReader(jsonUserData ?? String.Empty));

                NotificationClicked(notificationData);
            }
        }

        /// <summary>
        /// This method is called from platform in response to a local push notification.
        /// </summary>
        /// <param name="jsonUserData">NotificationData object as a JSON string.</param>
        public void didReceiveLocalNotification(string jsonUserData)
        {
            OnLogMessage(ErrorLevel.Message, "didReceiveLocalNotification json = " +
                         (jsonUserData ?? "null"));

            if (NotificationClicked != null)
            {
                // Use user data to populate ReceivedNotification object
                var notificationData = NotificationCreator(
                    new StringReader(jsonUserData ?? String.Empty));

                NotificationClicked(notificationData);
            }
        }
        
        /// <summary>
        /// This method is called from platform in reponse to a request for all notifications delivered.
        /// </summary>
        /// <param name="jsonNotifications">JSON string representing an array of NotificationData objects</param>
        public void getDeliveredNotifications(string jsonNotifications)
        {                      
            if (ReceivedNotifications != null)
                ReceivedNotifications(NotificationListCreator(new StringReader(jsonNotifications ?? String.Empty)));
        }
        
        public event Action<IList<INotificationData>> ReceivedNotifications;
        public event Action<INotificationData> NotificationClicked;
        public event Action<string, string> Registered;
        public event Action<string> RegistrationError;
        public int Badge
        {
            get { return GetBadge(); }
            set { SetBadge(value); }
        }
        
        #region PRIVATE METHODS        
        /// <summary>
        /// Post-increment returns the current value, so the first id is InitialPushNotificationId.
        /// For example, 10000 then 10001.
        /// </summary>
        public int GetNextPushNotificationId()
        {
            return _nextPushNotificationId++;
        }

        public bool Initialize()
        {
			if (Settings == null) 
			{
				OnLogMessage(ErrorLevel.Error, "NotificationSettings not set");
				return false;
			}
			
            // This resets the push id counter on every Initialize, even when the bridge is
            // disabled.
            _nextPushNotificationId = Settings.InitialPushNotificationId;
            
            if (Enabled == true)
            {               
                OnLogMessage(ErrorLevel.Debug, "Initialising Notifications Plugin");

                try 
                {
					notificationsManager.CallStatic<bool>("initialize", Settings.InitialPushNotificationId,
                        (int)Settings.NotificationVisiblityLevel, Settings.RestoreNotificationsOnRebootByDefault);
                }
                catch (AndroidJavaException exception) 
                {
                    OnLogMessage(ErrorLevel.Error, exception.Message);
                    return false;
                }
                
                // Only Google registration is handled here; the iOS and Amazon flags are not read.
                if (Settings.RegisterForGoogleNotifications == true)
                {
                    RegisterForNotifications();
                    // true means registration was started; the result arrives later through
                    // didRegister or didFailToRegister.
                    return true;
                }

                OnLogMessage(ErrorLevel.Debug, "Attempting to initialise Notifications Plugin with no platforms enabled");
                return false;
            }	
            
            OnLogMessage(ErrorLevel.Error, "Attempting to initialise Notifications Plugin while disabled");
            return false;
        }
        
        private static INotificationsBridge CreateBridge()
        {
            var go = new GameObject("NotificationsBridge");
            var bridge = go.AddComponent<NotificationsBridge>();
            GameObject.DontDestroyOnLoad(go);
                        
            return bridge;
        }
        
        private static int _uuid;

		private static Func<TextReader, ArrayList> RegistrationInfoCreator = JsonHelpers.CreateRegistrationInfoFromJson; 
		private static Func<TextReader, INotificationData> NotificationCreator = JsonHelpers.CreateNotificationFromJson; 
		private static Func<TextReader, List<INotificationData>> NotificationListCreator = JsonHelpers.CreateNotificationListFromJson; 
    
        private static int GetNextId()
        {
            int id = Math.Max(_uuid, PlayerPrefs.GetInt(NextLocalIdOptionName, 0));
            _uuid = id + 1;
            PlayerPrefs.SetInt(NextLocalIdOptionName, _uuid);
            PlayerPrefs.Save();
            return id;
        }
        
        private void OnRegistrationError(string errorMessage)
        {
            if (RegistrationError != null)
                RegistrationError(errorMessage);
        }
        
        private void OnRegistered(Provider provider, string registrationId)
        {
            if (Registered != null)
                Registered(provider.ToString(), registrationId);
        }
     
        private int GetBadge()
        {
            // Badge is not supported here: reading it always gives -1 and setting it does nothing.
            return -1;
        }

        private void SetBadge(int bandgeNumber)
        {
            
        }

        private void OnLogMessage(ErrorLevel errorLevel, string message)
        {
            if (MessageLogged != null)
                MessageLogged(errorLevel, message);
        }
        
        /// <summary>
        /// Convert hexidecimal string to byte array
        /// </summary>
        /// <param name="hex">Hexidecimal string to convert</param>
        /// <returns>Converted byte array</returns>
        private byte[] HexStringToByteArray(string hex)
        {
            
            if (hex == null)
                return null;
            
            if (hex.Length % 2 == 1)
            { 
                OnLogMessage(ErrorLevel.Error, "The hex token string cannot have an odd number of digits");
                return null;
            }
           
            // Two hex digits make one byte, for example "0aFF" gives 2 bytes.
            byte[] result = new byte[hex.Length >> 1];
                       
            for (int i = 0; i < (hex.Length >> 1); ++i )
            {
                result[i] = (byte)((GetHexVal(hex[i << 1]) << 4) + (GetHexVal(hex[(i << 1) + 1])));    
            }
            
            return result;
        }
        
        /// <summary>
        /// Gets the byte representation of a char
        /// </summary>
        /// <param name="hex">The char to convert</param>
        /// <returns>The converted char</returns>
        private int GetHexVal(char hex) {
            int val = (int)hex;
            // Digits map through 48 and lowercase a-f through 87, for example '7' to 7 and 'b' to
            // 11. Uppercase and other characters are not checked and give wrong values.
            return val - (val < 58 ? 48 : 87);
        }
        #endregion
  
        private bool _enabled;
		
		/// <summary>
		/// These key names are shared with the Java side and must match it.
		/// </summary>
		internal const string _idKeyName = "_CT_ID";
		internal const string _idKeyTitle = "_CT_TITLE";
		internal const string _idKeyText = "_CT_TEXT";
		private INotificationSettings _settings;
		private int _nextPushNotificationId;
    }
}
