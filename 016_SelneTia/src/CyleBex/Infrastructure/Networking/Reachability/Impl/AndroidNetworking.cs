/*
 * Reads the device's current network state on Android by calling static boolean or string methods
 * on a Java connectivity class through Unity's JNI bridge. Each property opens a fresh
 * AndroidJavaClass handle, makes one static call and disposes the handle when the using block
 * ends. Nothing is cached, so every read queries Java again.
 */
using UnityEngine;

namespace SelneTia.CyleBex.Infrastructure.Networking.Reachability.Impl
{
    public static class AndroidNetworking
    {
        private const string AndroidNetworkingClass = "com.selnetia.android.Connectivity";
        public static bool IsFastConnection
        {
            get
            {
                using (var androidJavaClass = new AndroidJavaClass(AndroidNetworkingClass))
                    return androidJavaClass.CallStatic<bool>("isConnectedFast");
            }
        }

        public static bool IsWiFi
        {
            get
            {
                using (var androidJavaClass = new AndroidJavaClass(AndroidNetworkingClass))
                    return androidJavaClass.CallStatic<bool>("isConnectedWifi");
            }
        }

        public static bool IsMobileData
        {
            get
            {
                using (var androidJavaClass = new AndroidJavaClass(AndroidNetworkingClass))
                    return androidJavaClass.CallStatic<bool>("isConnectedMobile");
            }
        }

        public static bool IsConnected
        {
            get
            {
                using (var androidJavaClass = new AndroidJavaClass(AndroidNetworkingClass))
                    return androidJavaClass.CallStatic<bool>("isConnected");
            }
        }

        public static string ConnectionType
        {
            get
            {
                // Unlike the other properties, this returns the Java method's string result, and
                // the Java method name starts with an upper-case letter.
                using (var androidJavaClass = new AndroidJavaClass(AndroidNetworkingClass))
                    return androidJavaClass.CallStatic<string>("ConnectionType");
            }
        }
    }
}
