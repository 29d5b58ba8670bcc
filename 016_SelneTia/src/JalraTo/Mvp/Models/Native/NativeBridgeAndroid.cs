/*
 * Answers build-number and locale queries on Android by calling static methods of a Java utility
 * class through Unity's AndroidJavaClass wrapper. The build number is fetched once and cached in
 * the base class's _buildNumber, while the locale is fetched again on every read.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Native
{
    public class NativeBridgeAndroid : NativeBridgeBase
    {
        #region Properties

        public override string BuildNumber {
            // The first read converts the Java int to a string and stores it; later reads return
            // that string without another Java call.
            get { return _buildNumber ?? (_buildNumber = GetBundleBuild().ToString()); } }

        public override string Locale { get { return GetLocale(); } }

        #endregion
       
        private int GetBundleBuild ()
        {
            // The using block disposes the AndroidJavaClass handle once the static call returns.
            using (var utilities = new AndroidJavaClass("com.selnetia.android.common.Utilities")) {
                if (utilities != null) {
                    var build = utilities.CallStatic<int>("getVersionBuild");
                    return build;
                }
            }
            return -2;
        }
        
        private string GetLocale()
        {
            using (var utilities = new AndroidJavaClass("com.selnetia.android.common.Utilities")) {
                if (utilities != null) {
                    var locale = utilities.CallStatic<string>("getLocale");
                    return locale;
                }
            }
            return "none";
        }
        
        public override void Reset()
        {
            
        }
    }
}
