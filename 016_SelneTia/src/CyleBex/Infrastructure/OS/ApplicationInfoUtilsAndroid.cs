/*
 * Answers the application-info queries on Android by forwarding each property read to a static
 * Java helper, passing the activity Unity currently holds; nothing is cached, so every read makes
 * a fresh bridge call.
 */
using UnityEngine;

namespace SelneTia.CyleBex.Infrastructure.OS
{
    class ApplicationInfoUtilsAndroid : IApplicationInfoUtils
    {
        public string AppDataPath
        {
            get { return OsUtils.JavaCall<string>("com.selnetia.android.ApplicationInfoUtils", "GetAppDataPath", this.CurrentActivity); }
        }

        public int ProcessCountWithSameUID
        {
            get { return OsUtils.JavaCall<int>("com.selnetia.android.ApplicationInfoUtils", "GetNumberOfProcessesWithSameUID", this.CurrentActivity); }
        }

        /// <summary>
        /// Looked up anew on each use from UnityPlayer's static field.
        /// </summary>
        private AndroidJavaObject CurrentActivity
        {
            get
            {
                AndroidJavaObject currentActivity;
                using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                }
                return currentActivity;
            }
        }
    }
}
