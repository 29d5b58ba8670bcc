/*
 * Answers disk questions through static calls on a Java utility class. Space figures are measured
 * on one storage path chosen once and cached. That path is the app data directory when the app is
 * not installed on external storage. Otherwise it is an external path picked from the primary,
 * secondary and USB storage lists. DebugLog prints the flags and space figures of every path the
 * Java side reports.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelneTia.CyleBex.Integration.Device.Impl {

    internal class AndroidDiskUsage : IDiskUsage {
        private const String DiskUtilsClass = "com.selnetia.android.DiskUtils";

        /// <summary>
        /// Chosen on the first Path read; if the Java side returns null, it is chosen again on the
        /// next read.
        /// </summary>
        private String _path;

        public bool IsInstalledOnExternalStorage {
            get { return PlatformAssistant.JavaCall<bool>(DiskUtilsClass, "isInstalledOnExternalStorage"); }
        }

        public bool IsExternalStorageAvailableForReading {
            // Reading and writing use the same Java method; its boolean argument is false for
            // reading and true for writing.
            get { return PlatformAssistant.JavaCall<bool>(DiskUtilsClass, "canAccessExternalMedia", false); }
        }

        public bool IsExternalStorageAvailableForWriting {
            get { return PlatformAssistant.JavaCall<bool>(DiskUtilsClass, "canAccessExternalMedia", true); }
        }

        public String Path {
            get {
                if (_path != null) {
                    return _path;
                }
                // Because the choice is cached, a later change in install location or storage is
                // not seen by this instance.
                return _path = IsInstalledOnExternalStorage
                    ? scanForExternalPath()
                    : PlatformAssistant.JavaCall<string>(DiskUtilsClass, "getDataDirectoryPath");
            }
        }

        public Int64 UsableSpace {
            // Each read makes a fresh Java call, resolving Path first if needed; the numbers are
            // not cached.
            get { return PlatformAssistant.JavaCall<Int64>(DiskUtilsClass, "getUsableSpace", Path); }
        }

        public Int64 FreeSpace {
            get { return PlatformAssistant.JavaCall<Int64>(DiskUtilsClass, "getFreeSpace", Path); }
        }

        public Int64 TotalSpace {
            get { return PlatformAssistant.JavaCall<Int64>(DiskUtilsClass, "getTotalSpace", Path); }
        }

        public Int64 UsedSpace {
            get { return PlatformAssistant.JavaCall<Int64>(DiskUtilsClass, "getUsedSpace", Path); }
        }

        public void DebugLog() {
            Log.Debug("DiskUsage", "Disk Configuration");
            Log.Debug("DiskUsage", "isInstalledOnExternalStorage {0}",
                PlatformAssistant.JavaCall<bool>(DiskUtilsClass, "isInstalledOnExternalStorage"));
            Log.Debug("DiskUsage", "isExternalStorageRemovable {0}",
                PlatformAssistant.JavaCall<bool>(DiskUtilsClass, "isExternalStorageRemovable"));
            Log.Debug("DiskUsage", "canAccessExternalMedia for reading {0}",
                PlatformAssistant.JavaCall<bool>(DiskUtilsClass, "canAccessExternalMedia", false));
            Log.Debug("DiskUsage", "canAccessExternalMedia for writing {0}",
                PlatformAssistant.JavaCall<bool>(DiskUtilsClass, "canAccessExternalMedia", true));
            Log.Debug("DiskUsage", "Path Dump");
            DumpPath(PlatformAssistant.JavaCall<string>(DiskUtilsClass, "getRootPath"), "Root Path: ");
            DumpPath(PlatformAssistant.JavaCall<string>(DiskUtilsClass, "getDataDirectoryPath"), "Data Path: ");
            DumpPath(PlatformAssistant.JavaCall<string>(DiskUtilsClass, "getDownloadCacheDirectoryPath"), "Cache Path: ");
            DumpPath(PlatformAssistant.JavaCall<string>(DiskUtilsClass, "getExternalStorageDirectoryPath"), "Ext Storage Path: ");
            DumpPath(PlatformAssistant.JavaCall<string>(DiskUtilsClass, "getRawExternalStorageDirectoryPath"), "Raw Ext Storage Path: ");
            DumpPath(PlatformAssistant.JavaCall<string>(DiskUtilsClass, "getRawEmulatedStoragePath"), "Raw Emulated Path: ");
            // The Java array is converted to a managed string array through its raw JNI reference
            // before the paths are dumped.
            var obj = PlatformAssistant.JavaCall<UnityEngine.AndroidJavaObject>(DiskUtilsClass, "getRawSecondaryStoragePaths");
            var secondaryStoragePaths = UnityEngine.AndroidJNIHelper.ConvertFromJNIArray<String[]>(obj.GetRawObject());
            foreach (var secondaryStoragePath in secondaryStoragePaths) {
                DumpPath(secondaryStoragePath, "Secondary Storage: ");
            }
            // The USB paths are dumped the same way as the secondary paths above.
            obj = PlatformAssistant.JavaCall<UnityEngine.AndroidJavaObject>(DiskUtilsClass, "getExternalUSBPaths");
            var usbPaths = UnityEngine.AndroidJNIHelper.ConvertFromJNIArray<String[]>(obj.GetRawObject());
            foreach (var usbPath in usbPaths) {
                DumpPath(usbPath, "External Usb Storage: ");
            }
        }

        /// <summary>
        /// Picks the path as follows: a removable primary is used directly; with no secondary paths
        /// the primary is used; a single secondary path is used as is; several go to
        /// resolveSecondaryPath. For example, a non-removable primary with secondaries ["/s1"]
        /// gives "/s1".
        /// </summary>
        private static String scanForExternalPath() {
            //We don't want to use removable storage that is not the primary if the phone supports it
            bool removable = PlatformAssistant.JavaCall<bool>(DiskUtilsClass, "isExternalStorageRemovable");
            if (removable) {
                return PlatformAssistant.JavaCall<string>(DiskUtilsClass, "getExternalStorageDirectoryPath");
            }
            //Primary external storage isn't removable so now we need to figure out if there's any secondary storage. 
            var obj = PlatformAssistant.JavaCall<UnityEngine.AndroidJavaObject>(DiskUtilsClass, "getRawSecondaryStoragePaths");
            var secondaryStoragePaths = UnityEngine.AndroidJNIHelper.ConvertFromJNIArray<String[]>(obj.GetRawObject());
            // Disposing after conversion releases the JNI reference; the managed array stays
            // usable.
            obj.Dispose();

            if (secondaryStoragePaths.Length == 0) {
                return PlatformAssistant.JavaCall<string>(DiskUtilsClass, "getExternalStorageDirectoryPath");
            }
            if (secondaryStoragePaths.Length == 1) {
                return secondaryStoragePaths[0];
            }
            return resolveSecondaryPath(secondaryStoragePaths);
        }

        private static String resolveSecondaryPath(String[] secondaryPaths) {
            //We want to figure out which of those secondary ones are the actual primary external storage
            var obj = PlatformAssistant.JavaCall<UnityEngine.AndroidJavaObject>(DiskUtilsClass, "getExternalUSBPaths");
            var usbPaths = UnityEngine.AndroidJNIHelper.ConvertFromJNIArray<String[]>(obj.GetRawObject());
            obj.Dispose();

            // Except keeps secondary paths missing from the USB list in their original order,
            // dropping duplicates. For example, secondaries [/s1, /usb1] with USB [/usb1] give
            // /s1.
            IEnumerable<String> intersect = secondaryPaths.Except(usbPaths);
            var primaryStoragePath = intersect.FirstOrDefault();
            // If every secondary path is a USB path, FirstOrDefault gives null and the primary
            // external path is used.
            return String.IsNullOrEmpty(primaryStoragePath) 
                ? PlatformAssistant.JavaCall<string>(DiskUtilsClass, "getExternalStorageDirectoryPath")
                : primaryStoragePath;
        }

        private static void DumpPath(String path, String msg) {
            Log.Debug("DiskUsage", "Dump for {0} - {1}", msg, path);
            // A null path is reported and skipped, so no space query is made with it.
            if (path == null) {
                Log.Debug("DiskUsage", "Path is null");
                return;
            }
            // The four figures are logged exactly as the Java side returns them for this path.
            Log.Debug("DiskUsage", "Usable space - {0}",
                PlatformAssistant.JavaCall<Int64>(DiskUtilsClass, "getUsableSpace", path));
            Log.Debug("DiskUsage", "Free space - {0}",
                PlatformAssistant.JavaCall<Int64>(DiskUtilsClass, "getFreeSpace", path));
            Log.Debug("DiskUsage", "Total space - {0}",
                PlatformAssistant.JavaCall<Int64>(DiskUtilsClass, "getTotalSpace", path));
            Log.Debug("DiskUsage", "Used space - {0}",
                PlatformAssistant.JavaCall<Int64>(DiskUtilsClass, "getUsedSpace", path));
        }
    }
}
