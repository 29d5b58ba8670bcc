/*
 * Gathers device description strings once, in the constructor: OS name and version, model,
 * resolution and language from Unity, then Android build fields and identifiers read over JNI from
 * the platform Build class and a custom utility class. ToDictionary copies these values under
 * fixed string keys the first time it is called and returns that same dictionary afterwards.
 * GetLegacyToken reads a per-environment Base64 value from Android shared preferences through the
 * utility class, decodes it as UTF-8 and caches the text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.CyleBex.Infrastructure.Device.Impl
{
    internal class DeviceDataProvider : IDeviceDataProvider
    {
        #region consts
        
        private const string UtilityClass = "com.selnetia.android.Utility";
        private const string BuildClass = "android.os.Build";
        
        #endregion

        #region private fields
        
        /// <summary>
        /// Built lazily by ToDictionary and reused; null until the first call.
        /// </summary>
        private IDictionary<string, string> _deviceData;
        
        #endregion
        
        #region constructor
        
        internal DeviceDataProvider()
        {
            // Order matters only in that both run before any property is read; each sets a
            // disjoint group of properties.
            PopulatePlatformIndependentDeviceData();
            PopulateAndroidDeviceData();
        }
        
        #endregion

        #region private methods
        private void PopulatePlatformIndependentDeviceData() 
        {
            var operatingSystem = SystemInfo.operatingSystem;
            // Takes the first dotted number of two or three parts, e.g. "Android OS 9.0.1 /
            // API-28" gives "9.0.1"; with no match DeviceOsVersion stays null while DeviceOs still
            // holds the full string.
            var regex = new Regex("(\\d+\\.\\d+(\\.\\d+)?)");
            var match = regex.Match(operatingSystem);
            if (match.Success)
            {
                DeviceOsVersion = match.Value;
            }
            DeviceOs = operatingSystem;
            DeviceHighLevel = SystemInfo.deviceModel;
            // Formatted as width x height of the current display resolution, e.g. 1080 and 2340
            // give "1080x2340".
            ScreenSize = string.Format("{0}x{1}", Screen.currentResolution.width, Screen.currentResolution.height);
            SystemLanguage = LanguageUtil.GetIETFSystemLanguage();
        }

        private void PopulateAndroidDeviceData()
        {
            // The using block releases the Java class reference once the static fields are read.
            using (var jc = new AndroidJavaClass(BuildClass))
            {
                this.Board = jc.GetStatic<string>("BOARD");
                this.Brand = jc.GetStatic<string>("BRAND");
                this.CpuAbi = jc.GetStatic<string>("CPU_ABI");
                this.Device = jc.GetStatic<string>("DEVICE");
                this.Manufacturer = jc.GetStatic<string>("MANUFACTURER");
                this.Product = jc.GetStatic<string>("PRODUCT");
            }

            // These identifiers come only from the Java utility class and are stored as returned,
            // including null.
            using (var jc = new AndroidJavaClass(UtilityClass))
            {
                this.DeviceId = jc.CallStatic<string>("getUniqueDeviceID");
                this.ThirdDeviceId = jc.CallStatic<string>("getThirdUniqueDeviceId");
                this.AndroidId = jc.CallStatic<string>("getAndroidId");
            }
        }
        
        /// <summary>
        /// Sets the vendor identifier from Unity's unique identifier, then builds DeviceId the same
        /// way as the editor path.
        /// </summary>
        private void PopulateIosDeviceData()
        {
            DeviceIdfv = SystemInfo.deviceUniqueIdentifier;
            PopulateDeviceId();
        }
        
        private void PopulateEditorDeviceData()
        {
            PopulateDeviceId();
        }
        
        /// <summary>
        /// The tick prefix makes each call produce a different value, e.g. ticks 638000000000000000
        /// and identifier "abc" give "638000000000000000-abc".
        /// </summary>
        private void PopulateDeviceId()
        {
            // first part of id will be time.ticks format
            DeviceId = String.Format("{0}-{1}", DateTime.UtcNow.Ticks, SystemInfo.deviceUniqueIdentifier);
        }
        #endregion

        #region properties
        
        public string DeviceId { get; private set; }
        public string ThirdDeviceId { get; private set; }
        public string Board { get; private set; }
        public string Brand { get; private set; }
        public string CpuAbi { get; private set; }
        public string Device { get; private set; }
        public string Manufacturer { get; private set; }
        public string Product { get; private set; }
        public string AndroidId { get; private set; }
        public string SystemLanguage { get; private set; }
        public string DeviceHighLevel { get; private set; }
        public string DeviceOs { get; private set; }
        public string DeviceIdfv { get; private set; }
        public string DeviceOsVersion { get; private set; }
        public string ScreenSize { get; private set; }
        
        public const string DeviceIdKey = "device_id";
        public const string ThirdDeviceIdKey = "device_id_three";
        public const string DeviceOsKey = "device_os";
        public const string DeviceOsVersionKey = "device_os_version";
        public const string DeviceHighLevelKey = "device_high_level";
        public const string ScreenSizeKey = "screen_size";
        public const string BoardKey = "board";
        public const string BrandKey = "brand";
        public const string CpuAbiKey = "cpu_abi";
        public const string DeviceKey = "device";
        public const string ManufacturerKey = "manufacturer";
        public const string ModelKey = "model";
        public const string ProductKey = "product";
        public const string AndroidIdKey = "android_id";
        public const string SystemLanguageKey = "system_language";
        
        #endregion

        #region public methods

        /// <summary>
        /// Values are captured on the first call and the same instance is returned afterwards; null
        /// properties are stored as null values rather than omitted.
        /// </summary>
        public IDictionary<string, string> ToDictionary()
        {
            if (_deviceData == null)
            {
                _deviceData = new Dictionary<string, string>
                {
                    { DeviceIdKey, DeviceId },
                    { ThirdDeviceIdKey, ThirdDeviceId },
                    { DeviceOsKey, DeviceOs },
                    { DeviceOsVersionKey, DeviceOsVersion },
                    { DeviceHighLevelKey, DeviceHighLevel },
                    { BoardKey, Board },
                    { BrandKey, Brand },
                    { CpuAbiKey, CpuAbi },
                    { DeviceKey, Device },
                    { ManufacturerKey, Manufacturer },
                    { ModelKey, DeviceHighLevel},
                    { ProductKey, Product },
                    { AndroidIdKey, AndroidId },
                    { ScreenSizeKey, ScreenSize },
                    { SystemLanguageKey, SystemLanguage },
                };   
            }
            return _deviceData;
        }

        /// <summary>
        /// Null means not yet read; an empty string is also cached, so a missing preference is not
        /// looked up again.
        /// </summary>
        private string _legacyToken = null;
        public string GetLegacyToken(string environment)
        {
            if (_legacyToken != null)
            {
                return _legacyToken;
            }
            using (var jc = new AndroidJavaClass(UtilityClass))
            {
                string packageName = Application.identifier;
                // The preference key is the environment plus a suffix, e.g. "staging" becomes
                // "staging_api_token".
                string key = environment + "_api_token";

                string base64Token = jc.CallStatic<string>("GetSharedPreferences", packageName, key);
                // Convert.FromBase64String throws FormatException on invalid input, in which case
                // nothing is cached and the next call reads again.
                _legacyToken = !string.IsNullOrEmpty(base64Token) ? Encoding.UTF8.GetString(Convert.FromBase64String(base64Token)) : string.Empty;
                return _legacyToken;
            }
        }

        #endregion
    }
}
