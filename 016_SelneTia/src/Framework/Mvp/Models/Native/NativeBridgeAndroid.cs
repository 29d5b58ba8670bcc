/*
 * Reports the device platform, app version name and build number by calling static methods on a
 * Java utilities class through Unity's Android interop. Each answer is cached in a base-class
 * field the first time it is read. Each getter calls into Java only while its field is still null.
 * Initialize ignores its arguments, so the properties work whether or not it is called.
 */
using SelneTia.CyleBex.Context;
using SelneTia.CyleBex.Core;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Native
{
    public class NativeBridgeAndroid : NativeBridgeBase, INativeModel
    {
        #region Public API

        /// <summary>
        /// The bridge reads the device itself; it keeps neither the locator nor the context.
        /// </summary>
        public void Initialize(IModelLocator modelLocator, ICoreTechContext coreTechContext)
        {
        }

        public string Platform
        {
            get
            {
                // A null field means not read yet, so this Java round trip happens once per bridge
                // instance.
                if (_platform == null) _platform = GetBundlePlatform();
                return _platform;
            }
        }

        public string BundleVersion
        {
            get
            {
                // If the Java call yields null, the field stays null and the next read calls into
                // Java again.
                if (_bundleVersion == null) _bundleVersion = GetBundleVersion();
                return _bundleVersion;
            }
        }

        public string BundleBuild
        {
            get
            {
                // The integer build number is cached as its decimal string, e.g. 1234 becomes
                // "1234".
                if (_bundleBuild == null) _bundleBuild = GetBundleBuild().ToString();
                return _bundleBuild;
            }
        }

        #endregion
        #region Private Methods

        private string GetBundlePlatform()
        {
            // The result defaults to "Android" and changes only when the manufacturer string is
            // exactly "Amazon"; any other manufacturer keeps the default.
            var bundlePlatform = "Android";
            // The using block releases the Java class handle after each call.
            using (var utilities = new AndroidJavaClass("com.selnetia.android.common.Utilities"))
            {
                if (utilities != null)
                {
                    var bp = utilities.CallStatic<string>("getBuildManufacturer");
                    if (bp == "Amazon")
                    {
                        bundlePlatform = bp;
                    }
                }
            }

            return bundlePlatform;
        }

        private string GetBundleVersion()
        {
            using (var utilities = new AndroidJavaClass("com.selnetia.android.common.Utilities"))
            {
                if (utilities != null)
                {
                    return utilities.CallStatic<string>("getVersionName");
                }
            }

            return null;
        }

        private int GetBundleBuild()
        {
            using (var utilities = new AndroidJavaClass("com.selnetia.android.common.Utilities"))
            {
                if (utilities != null)
                {
                    return utilities.CallStatic<int>("getVersionBuild");
                }
            }

            return -2;
        }

        #endregion
    }
}
