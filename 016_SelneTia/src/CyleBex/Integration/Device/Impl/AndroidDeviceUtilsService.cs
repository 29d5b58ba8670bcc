/*
 * Reads device identifiers and Android build fields through JNI, caching each string after its
 * first non-null read. When init data arrives, it sends them to the atlas service in one
 * SaveDeviceInfo request, together with Unity system and screen values. The init-data subscription
 * is removed only after that request's promise resolves, so each init message before then sends
 * the request again.
 */
using System;
using UnityEngine;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.Integration.Atlas;

namespace SelneTia.CyleBex.Integration.Device.Impl {

    internal class AndroidDeviceUtilsService : IAndroidDeviceUtilsService {
        /// <summary>
        /// Identifier getters are static methods on this utility class, while the build values are
        /// static fields of the Build class.
        /// </summary>
        private const String UtilityClass   = "com.selnetia.android.Utility";
        private const String BuildClass     = "android.os.Build";

        /// <summary>
        /// Null means not yet read. If the Java call itself returns null, the field stays null and
        /// the next read calls Java again.
        /// </summary>
        private String _deviceId = null;
        private String _secondDeviceId = null;
        
        private String _board = null;
        private String _brand = null;
        private String _cpuAbi = null;
        private String _device = null;
        private String _manufacturer = null;
        private String _product = null;
        private String _telephonyId = null;
        private String _androidId = null;
        private String _macAddress = null;

        private IDataRouterService _router;
        private IAtlasService _atlas;

        public AndroidDeviceUtilsService(IDataRouterService router, IAtlasService atlas) {
            _router = router;
            _atlas = atlas;
            _router.Subscribe<IInitData>(OnInitData);
        }

        private void OnInitData(IInitData data) {
            // Reading the properties here makes their first Java calls. Model and DeviceHighLevel
            // both take SystemInfo.deviceModel, and ScreenSize joins width and height, so 1080 by
            // 1920 becomes "1080x1920".
            _atlas.SaveDeviceInfo(new Infrastructure.Networking.AtlasClient.Request.SaveDeviceInfoRequest() {
                Version = SelneTia.CyleBex.Integration.Atlas.AtlasComponent.Version,
                DeviceId = DeviceId,
                SecondDeviceId = SecondDeviceId,
                DeviceHighLevel = SystemInfo.deviceModel,
                DeviceOs = SystemInfo.operatingSystem,
                FbAttributionId = PlayerPrefs.GetString("fbAppAttribution"),
                ScreenSize = String.Format("{0}x{1}",
                    Screen.currentResolution.width,
                    Screen.currentResolution.height),
                Board = Board,
                Brand = Brand,
                CpuAbi = CpuAbi,
                Device = Device,
                Manufacturer = Manufacturer,
                Model = SystemInfo.deviceModel,
                Product = Product,
                TelephonyId = TelephonyId,
                AndroidId = AndroidId,
                MacAddress = MacAddress
            })
                .Then(() => {
                    // Unsubscribing only on success means a request that never resolves leaves the
                    // handler subscribed, so the next init data retries the upload.
                    _router.Unsubscribe<IInitData>(OnInitData);
                });
        }

        public String DeviceId {
            get {
                if (_deviceId != null) {
                    return _deviceId;
                }
                // The using block releases the Java class reference right after the one static
                // call.
                using (AndroidJavaClass utility = new AndroidJavaClass(UtilityClass)) {
                    _deviceId = utility.CallStatic<String>("getUniqueDeviceID");
                }
                return _deviceId;
            }
        }

        public String SecondDeviceId {
            get {
                if (_secondDeviceId != null) {
                    return _secondDeviceId;
                }
                using (AndroidJavaClass utility = new AndroidJavaClass(UtilityClass)) {
                    // Same pattern as DeviceId, with a different static getter on the utility
                    // class.
                    _secondDeviceId = utility.CallStatic<String>("getSecondUniqueDeviceID");
                }
                return _secondDeviceId;
            }
        }

        public String Board {
            get {
                if (_board != null) {
                    return _board;
                }
                // GetStatic reads the Build class's static field through this object, and the
                // using block releases it afterwards.
                using (AndroidJavaObject build = new AndroidJavaObject(BuildClass)) {
                    _board = build.GetStatic<String>("BOARD");
                }
                return _board;
            }
        }

        public String Brand {
            get {
                if (_brand != null) {
                    return _brand;
                }
                using (AndroidJavaObject build = new AndroidJavaObject(BuildClass)) {
                    _brand = build.GetStatic<String>("BRAND");
                }
                return _brand;
            }
        }

        public String CpuAbi {
            get {
                if (_cpuAbi != null) {
                    return _cpuAbi;
                }
                using (AndroidJavaObject build = new AndroidJavaObject(BuildClass)) {
                    // Reads the single CPU_ABI field only.
                    _cpuAbi = build.GetStatic<String>("CPU_ABI");
                }
                return _cpuAbi;
            }
        }

        public String Device {
            get {
                if (_device != null) {
                    return _device;
                }
                using (AndroidJavaObject build = new AndroidJavaObject(BuildClass)) {
                    _device = build.GetStatic<String>("DEVICE");
                }
                return _device;
            }
        }

        public String Manufacturer {
            get {
                if (_manufacturer != null) {
                    return _manufacturer;
                }
                using (AndroidJavaObject build = new AndroidJavaObject(BuildClass)) {
                    _manufacturer = build.GetStatic<String>("MANUFACTURER");
                }
                return _manufacturer;
            }
        }

        public String Product {
            get {
                if (_product != null) {
                    return _product;
                }
                using (AndroidJavaObject build = new AndroidJavaObject(BuildClass)) {
                    _product = build.GetStatic<String>("PRODUCT");
                }
                return _product;
            }
        }

        public String TelephonyId {
            get {
                if (_telephonyId != null) {
                    return _telephonyId;
                }
                using (AndroidJavaClass utility = new AndroidJavaClass(UtilityClass)) {
                    // Like the other identifier getters, the result is cached only if it is
                    // non-null.
                    _telephonyId = utility.CallStatic<String>("getTelephonyId");
                }
                return _telephonyId;
            }
        }

        public String AndroidId {
            get {
                if (_androidId != null) {
                    return _androidId;
                }
                using (AndroidJavaClass utility = new AndroidJavaClass(UtilityClass)) {
                    _androidId = utility.CallStatic<String>("getAndroidId");
                }
                return _androidId;
            }
        }

        public String MacAddress {
            get {
                if (_macAddress != null) {
                    return _macAddress;
                }
                using (AndroidJavaClass utility = new AndroidJavaClass(UtilityClass)) {
                    // Last of the utility-class getters; it follows the same cache-then-call
                    // pattern.
                    _macAddress = utility.CallStatic<String>("getMacAddress");
                }
                return _macAddress;
            }
        }
    }
}
