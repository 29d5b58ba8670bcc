/*
 * Queries and requests Android runtime permissions by calling methods on a static context object
 * exposed by the app's Java activity class. Each call passes the activity Unity currently holds
 * and the permission string from PermissionFactory. Every method opens and disposes its own Java
 * handles, so nothing is held between calls. ShouldShowSettingsScreenToUser combines two of these
 * queries.
 */
using System;
using UnityEngine;

namespace SelneTia.CyleBex.Infrastructure.Device.Impl
{
	internal class PermissionsProvider : IPermissionsProvider
	{
		private const string ApplicationClass = "com.selnetia.application.ApplicationActivity";
		private const string UnityPlayerClass = "com.unity3d.player.UnityPlayer";

		public void ToggleVerbose(bool value)
		{
			using (var activity = new AndroidJavaClass(ApplicationClass))
			{
				using (var context = activity.GetStatic<AndroidJavaObject>("context"))
				{
					// Convert.ToString on a bool gives "True" or "False", so lowercasing sends
					// "true" or "false".
					context.Call("toggleVerbose", Convert.ToString(value).ToLower());
				}
			}
		}
		
		public bool HasPermissionFor(Permission permission)
		{
			using (var activity = new AndroidJavaClass(ApplicationClass))
			{
				using (var unityPlayer = new AndroidJavaClass(UnityPlayerClass))
				{
					using (var context = activity.GetStatic<AndroidJavaObject>("context"))
					{
						using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
						{
							// The check runs in Java against the current activity, so the answer
							// reflects the moment of the call and is never cached here.
							return context.Call<bool>("hasPermissionFor", currentActivity, PermissionFactory.GetPermission(permission));
						}
					}
				}
			}
		}

		public void RequestUserPermissionFor(Permission permission)
		{
			using (var activity = new AndroidJavaClass(ApplicationClass))
			{
				using (var unityPlayer = new AndroidJavaClass(UnityPlayerClass))
				{
					using (var context = activity.GetStatic<AndroidJavaObject>("context"))
					{
						using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
						{
							context.Call("requestUserPermissionFor", currentActivity, PermissionFactory.GetPermission(permission));
						}
					}
				}
			}
		}

		public bool WillPermissionRequestShowPopup(Permission permission)
		{
			using (var activity = new AndroidJavaClass(ApplicationClass))
			{
				using (var unityPlayer = new AndroidJavaClass(UnityPlayerClass))
				{
					using (var context = activity.GetStatic<AndroidJavaObject>("context"))
					{
						using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
						{
							return context.Call<bool>("willPermissionRequestShowPopup", currentActivity, PermissionFactory.GetPermission(permission));
						}
					}
				}
			}
		}

		public void LaunchPermissionsSettings()
		{
			using (var activity = new AndroidJavaClass(ApplicationClass))
				using (var context = activity.GetStatic<AndroidJavaObject>("context"))
					context.Call("launchPermissionsSettings");
		}

		/// <summary>
		/// True only when the permission is missing and asking again would show no system prompt,
		/// leaving the settings screen as the way to grant it; when the permission is held,
		/// short-circuit evaluation skips the second query.
		/// </summary>
		public bool ShouldShowSettingsScreenToUser(Permission permission)
		{
			return !HasPermissionFor(permission) && !WillPermissionRequestShowPopup(permission);
		}
	}
}
