/*
 * Stores the notification plugin's configuration as a Unity asset that can be created from the
 * editor menu, and exposes it through read-only INotificationSettings properties. Instance loads
 * the asset by name from Resources on first use, and falls back to a fresh default object when
 * none is found. On the first validation in a session, the object being validated copies most
 * field values from the Resources asset, and every validation then raises OnValidated.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.CyleBex.Plugins.Notifications
{
	[CreateAssetMenu(fileName = AssetName, menuName = "CyleBex/" + AssetName)]
	public class NotificationSettings : ScriptableObject, INotificationSettings
	{
		private const string AssetName = "NotificationSettings";

		[SerializeField]
		protected int _initialPushNotificationId = 10000;

		[SerializeField]
		protected bool _registerForGoogleNotifications;

		[SerializeField]
		protected bool _registerForIosNotifications;

		[SerializeField]
		protected bool _registerForAmazonNotifications;

		[SerializeField]
		protected string _googleSenderId = string.Empty;

		[SerializeField]
		protected bool _restoreNotificationsOnRebootByDefault = true;

		[SerializeField]
		protected List<NotificationProfile> _profiles;
		
		[SerializeField]
		protected VisiblityLevel _notificationVisibilityLevel;

		/// <summary>
		/// The notifications bridge uses this only as the fallback when no enabled flag has yet
		/// been saved in PlayerPrefs.
		/// </summary>
		[SerializeField]
		protected bool _enableOnStart;

		public int InitialPushNotificationId { get { return _initialPushNotificationId; } }
		public bool RegisterForGoogleNotifications { get { return _registerForGoogleNotifications; } }
		public bool RegisterForIosNotifications { get { return _registerForIosNotifications; } }
		public bool RegisterForAmazonNotifications { get { return _registerForAmazonNotifications; } }
		/// <summary>
		/// Builds a fresh cast sequence over the serialized list on each read; a null list makes
		/// this property throw ArgumentNullException.
		/// </summary>
		public IEnumerable<INotificationProfile> Profiles { get { return _profiles.Cast<INotificationProfile>(); } }
		public VisiblityLevel NotificationVisiblityLevel { get { return _notificationVisibilityLevel; } }
		public string GoogleSenderId { get { return _googleSenderId; } }
		public bool RestoreNotificationsOnRebootByDefault { get { return _restoreNotificationsOnRebootByDefault; } }
		public bool EnableOnStart { get { return _enableOnStart; } }

		public event Action OnValidated;

		[Serializable]
		protected class NotificationProfile : INotificationProfile
		{
			public string ProfileName { get { return _profileName; } }
			public string IosSound { get { return _iosSound; } }
			public string AndroidIcon { get { return _androidIcon; } }
			public string AndroidLargeIcon { get { return _androidLargeIcon; } }
			public string AndroidIcon5Plus { get { return _androidIcon5Plus; } }
			public string AndroidSound { get { return _androidSound; } }

			[SerializeField]
			public string _profileName;
			
			[SerializeField]
			private string _iosSound;

			[SerializeField]
			private string _androidIcon;

			[SerializeField]
			private string _androidLargeIcon;

			[SerializeField]
			private string _androidIcon5Plus;

			[SerializeField]
			private string _androidSound;
		}

		private void OnValidate()
		{
			// The flag is static, so the copy from the Resources asset runs once for all instances
			// in a session, not once per object; later validations only raise the event.
			if (!_isFeatureValuesInitialised)
			{
				InitialiseSettingValues();
			}
			
			if (OnValidated != null) OnValidated();
		}

		private void InitialiseSettingValues()
		{
			// The flag is set before loading, so a missing asset is not looked up again on later
			// validations.
			_isFeatureValuesInitialised = true;

			var featuresAsset = Resources.Load(AssetName) as NotificationSettings;

			if (featuresAsset == null)
			{
				// first launch, no config file yet
				return;
			}

			// Seven fields are copied here; the visibility level and the enable-on-start flag keep
			// this object's own values.
			this._initialPushNotificationId = featuresAsset._initialPushNotificationId;
			this._registerForGoogleNotifications = featuresAsset._registerForGoogleNotifications;
			this._registerForAmazonNotifications = featuresAsset._registerForAmazonNotifications;
			this._registerForIosNotifications = featuresAsset._registerForIosNotifications;
			this._googleSenderId = featuresAsset._googleSenderId;
			this._restoreNotificationsOnRebootByDefault = featuresAsset._restoreNotificationsOnRebootByDefault;
			this._profiles = featuresAsset._profiles;
		}

		private static bool _isFeatureValuesInitialised;

		private static NotificationSettings _instance;

		public static NotificationSettings Instance
		{
			get
			{
				// Unity's overloaded null check also treats a destroyed asset as missing, so it is
				// loaded again.
				if (_instance == null)
				{
					_instance = Resources.Load(AssetName) as NotificationSettings;

					if (_instance == null)
					{
						// This object exists only in memory and carries the field defaults, such
						// as 10000 for the first push id and restore-on-reboot set to true.
						_instance = ScriptableObject.CreateInstance<NotificationSettings>();
					}

					return _instance;
				}

				return _instance;
			}
		}
	}
}
