/*
 * Holds app-wide context: the environment, a lazily detected platform, and values kept in the
 * CoreTech-PlatformData settings store. The API token and Facebook logout flag read from that
 * store and write through to it, committing on each change. WipeUserData clears all persistent
 * data, drops the cached token and raises UserDataWiped.
 */
using System;
using SelneTia.CyleBex.Infrastructure.Device;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using UnityEngine;

namespace SelneTia.CyleBex.Infrastructure
{
	public class ApplicationContext : IApplicationContext
	{
		private const string StoreKey = "CoreTech-PlatformData";
		private const string ApiTokenKey = "api_token";
		private const string FbLoggingOutKey = "fb_logging_out";

		private string _apiToken;
		private Platform _platform;
		private EnvironmentType? _environment;
		private IDeviceDataProvider _device;
		
		public ApplicationContext()
		{
			DefaultEditorPlatform = Platform.Android;
		}

		public EnvironmentType Environment
		{
			get
			{
				// Environment has no default, so reading it before it is set throws.
				if (!_environment.HasValue)
				{
					throw new ArgumentNullException("ApplicationContext::Environment has not been set. Please set ApplicationContext.Instance.Environment at earliest point");
				}

				return _environment.Value;
			}
			set
			{
				_environment = value;
			}
		}

		public Platform DefaultEditorPlatform { get; set; }

		public Platform Platform
		{
			get
			{
				// Detection runs only while the value is Unknown. On a runtime that matches no
				// branch, it stays Unknown and detection repeats on each read.
				if (_platform == Platform.Unknown)
				{
					// Android devices whose model name contains Amazon count as Amazon, and iOS
					// devices whose model name contains iPad count as IPad.
					if (UnityEngine.Application.platform == RuntimePlatform.Android) 
					{ 
						if (SystemInfo.deviceModel.Contains("Amazon"))
						{
							_platform = Platform.Amazon; 
						}
						else
						{
							_platform = Platform.Android;
						}
					}
					else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer) 
					{ 
						if (SystemInfo.deviceModel.Contains("iPad")) 
						{
							_platform = Platform.IPad; 
						}
						else
						{
							_platform = Platform.IPhone;
						}
					} 
					else if (UnityEngine.Application.platform == RuntimePlatform.OSXEditor || UnityEngine.Application.platform == RuntimePlatform.WindowsEditor) 
					{
						// The editor value is cached on first read, so changing
						// DefaultEditorPlatform afterwards has no effect unless it was Unknown.
						_platform = DefaultEditorPlatform;
					}
				}
				return _platform;
			}
		}
		
		public string ApiToken
		{
			get
			{
				if (_apiToken != null)
				{
					return _apiToken;
				}
				
				// If the key is absent, TryGetValue leaves the field null, so a missing token is
				// looked up again on every read.
				PersistentStore.Strings.TryGetValue(ApiTokenKey, out _apiToken);
				return _apiToken;
			}
			set
			{
				_apiToken = value;

				PersistentStore.Strings[ApiTokenKey] = value;
				PersistentStore.Commit();
			}
		}

		public bool HasInstallCookie
		{
			get { return PersistentStore.Strings.ContainsKey(ApiTokenKey); }
		}

		public IDeviceDataProvider Device
		{
			get { return _device; }
			internal set { _device = value; }
		}

		public bool IsFacebookLogoutRequired
		{
			get { return PersistentStore.Numbers.ContainsKey(FbLoggingOutKey) && 
						 PersistentStore.Numbers[FbLoggingOutKey] != 0; }
			set
			{
				// Writes and commits only when the value changes; true is stored as 1 and false as
				// 0.
				if (IsFacebookLogoutRequired == value)
				{
					return;
				}

				PersistentStore.Numbers[FbLoggingOutKey] = Convert.ToInt32(value);
				PersistentStore.Commit();
			}
		}

		public IPersistentStore PersistentStore
		{
			get
			{
				FileManagerFactory.OpenSettingStore(StoreKey);
				return FileManagerFactory.CreatePersistentStore(StoreKey);
			}
		}

		public event Action UserDataWiped;

		public void WipeUserData()
		{
			FileManagerFactory.WipeAllPersistentData();
			
			// Clearing the cache makes the next ApiToken read go to the wiped store; platform and
			// environment are kept.
			_apiToken = null;

			if (UserDataWiped != null)
			{
				UserDataWiped();
			}
		}
	}
}
