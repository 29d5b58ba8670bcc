using UnityEngine;

namespace SelneTia.CyleBex.Infrastructure.Tracking.Advertising {
    internal static class AdvertisingInfo
    {
        private static bool? _limitAdvertising; 
        private static string _advertisingID = default(string);

        private static void SetAdvertisingInfo()
        {
            #if UNITY_ANDROID
            using (var up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var ca = up.GetStatic<AndroidJavaObject>("currentActivity")
                )
            using (var client = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient")
                )
            using (var adInfo = client.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo",
                ca))
            {
                _advertisingID = adInfo.Call<string>("getId").ToString();
                _limitAdvertising = adInfo.Call<bool>("isLimitAdTrackingEnabled");
            }
            #endif
        }

        public static string AdvertisingId
        {
            get
            {
                if (_advertisingID == default(string))
                    SetAdvertisingInfo();

                return _advertisingID;
            }
        }

        public static bool IsAdvertisingTrackingEnabled
        {
            get
            {
                if (_limitAdvertising == null)
                    SetAdvertisingInfo();
                // Only Android reads the flag; elsewhere it stays unset and reads false.
                return _limitAdvertising.GetValueOrDefault();
            }
            
        }
    }
}
