/*
 * Answers storage questions by calling static methods of a Java disk utility class through
 * OsUtils.JavaCall. Path chooses one directory and caches it: the app data directory when
 * installed internally, otherwise an external location picked by scanForExternalPath. The space
 * properties query the Java side again on every read, using that cached Path, while GetUsableSpace
 * accepts any path. DebugLog writes the storage flags and the space figures of every known path to
 * the debug log.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.OS;
using UnityEngine;

namespace SelneTia.CyleBex.Infrastructure.Device.Impl
{
    internal class DiskUsageAndroid : IDiskUsage
    {
        private const string DiskUtilsClass = "com.selnetia.android.DiskUtils";
        
        public bool IsInstalledOnExternalStorage
        {
            // Not cached; each read is a fresh JNI call.
            get { return OsUtils.JavaCall<bool>(DiskUtilsClass, "isInstalledOnExternalStorage"); }
        }

        public bool IsExternalStorageAvailableForReading
        {
            // Reading and writing availability use the same Java method, told apart by the boolean
            // argument (false here, true for writing).
            get { return OsUtils.JavaCall<bool>(DiskUtilsClass, "canAccessExternalMedia", false); }
        }

        public bool IsExternalStorageAvailableForWriting
        {
            get { return OsUtils.JavaCall<bool>(DiskUtilsClass, "canAccessExternalMedia", true); }
        }

        private string _path;
        public string Path
        {
            get
            {
                if (_path != null)
                {
                    return _path;                    
                }
                // The assignment inside the return caches the result; a null from Java is not
                // cached, so the lookup is repeated on the next read.
                return _path = IsInstalledOnExternalStorage ? scanForExternalPath() : OsUtils.JavaCall<string>(DiskUtilsClass, "getDataDirectoryPath"); 
            }
        }

        public long GetUsableSpace(string path)
        {
            return OsUtils.JavaCall<long>(DiskUtilsClass, "getUsableSpace", path);
        }

        public long UsableSpace
        {
            // Each space property reads Path, so the first one triggers path resolution and later
            // ones reuse it.
            get { return OsUtils.JavaCall<long>(DiskUtilsClass, "getUsableSpace", Path); }
        }

        public long FreeSpace
        {
            get { return OsUtils.JavaCall<long>(DiskUtilsClass, "getFreeSpace", Path); }
        }

        public long TotalSpace
        {
            get { return OsUtils.JavaCall<long>(DiskUtilsClass, "getTotalSpace", Path); }
        }

        public long UsedSpace
        {
            get { return OsUtils.JavaCall<long>(DiskUtilsClass, "getUsedSpace", Path); }
        }

        /// <summary>
        /// Chooses an external directory: removable primary storage if present, otherwise a single
        /// secondary path, otherwise a non-USB secondary path, falling back to primary external
        /// storage.
        /// </summary>
        private static string scanForExternalPath()
        {
            // easiest case, if our installed media is on removable storage, use it
            var isExternalStorageRemovable = OsUtils.JavaCall<bool>(DiskUtilsClass, "isExternalStorageRemovable");
            if (isExternalStorageRemovable)
            {
                return OsUtils.JavaCall<string>(DiskUtilsClass, "getExternalStorageDirectoryPath");
            }
            // our internal storage is the primary, so deal with secondary storage
            var paths = OsUtils.JavaCall<AndroidJavaObject>(DiskUtilsClass, "getRawSecondaryStoragePaths");
            // The Java array is copied into a managed string array, after which the Java reference
            // is disposed.
            var secondaryPaths = AndroidJNIHelper.ConvertFromJNIArray<string[]>(paths.GetRawObject());
            paths.Dispose();
            if (secondaryPaths.Length == 0)
            {
                // defer to primary
                return OsUtils.JavaCall<string>(DiskUtilsClass, "getExternalStorageDirectoryPath");
            }

            // Exactly one secondary path is used directly, without checking whether it is a USB
            // device.
            if (secondaryPaths.Length == 1)
            {
                return secondaryPaths[0];
            }

            return resolveSecondaryPath(secondaryPaths);
        }

        /// <summary>
        /// Returns the first secondary path that is not also a USB path, or primary external
        /// storage when none remain.
        /// </summary>
        private static string resolveSecondaryPath(string[] secondaryPaths)
        {
            var usbPaths = OsUtils.JavaCall<AndroidJavaObject>(DiskUtilsClass, "getExternalUSBPaths");
            var diskUsbPaths = AndroidJNIHelper.ConvertFromJNIArray<string[]>(usbPaths.GetRawObject());
            usbPaths.Dispose();
            // Except compares strings exactly and also drops duplicates; e.g. secondary
            // {"/storage/sdcard1", "/storage/usb0"} with USB {"/storage/usb0"} leaves
            // "/storage/sdcard1".
            var intSecondaryPaths = System.Linq.Enumerable.Except(secondaryPaths, diskUsbPaths);
            var path = System.Linq.Enumerable.FirstOrDefault(intSecondaryPaths);
            if (string.IsNullOrEmpty(path))
            {
                // fallback to primary external storage
                return OsUtils.JavaCall<string>(DiskUtilsClass, "getExternalStorageDirectoryPath");
            }
            return path;
        }

        /// <summary>
        /// Diagnostic only: logs the raw flags and then each path with its space figures, querying
        /// Java directly instead of using the cached Path.
        /// </summary>
        public void DebugLog()
        {
            Log.Debug("DiskUsage", "Disk Configuration");
            Log.Debug("DiskUsage", "isInstalledOnExternalStorage {0}",
                OsUtils.JavaCall<bool>(DiskUtilsClass, "isInstalledOnExternalStorage"));
            Log.Debug("DiskUsage", "isExternalStorageRemovable {0}",
                OsUtils.JavaCall<bool>(DiskUtilsClass, "isExternalStorageRemovable"));
            Log.Debug("DiskUsage", "canAccessExternalMedia for reading {0}",
                OsUtils.JavaCall<bool>(DiskUtilsClass, "canAccessExternalMedia", false));
            Log.Debug("DiskUsage", "canAccessExternalMedia for writing {0}",
                OsUtils.JavaCall<bool>(DiskUtilsClass, "canAccessExternalMedia", true));
            Log.Debug("DiskUsage", "Path Dump");
            DumpPath(OsUtils.JavaCall<string>(DiskUtilsClass, "getRootPath"), "Root Path: ");
            DumpPath(OsUtils.JavaCall<string>(DiskUtilsClass, "getDataDirectoryPath"), "Data Path: ");
            DumpPath(OsUtils.JavaCall<string>(DiskUtilsClass, "getDownloadCacheDirectoryPath"), "Cache Path: ");
            DumpPath(OsUtils.JavaCall<string>(DiskUtilsClass, "getExternalStorageDirectoryPath"), "Ext Storage Path: ");
            DumpPath(OsUtils.JavaCall<string>(DiskUtilsClass, "getRawExternalStorageDirectoryPath"), "Raw Ext Storage Path: ");
            DumpPath(OsUtils.JavaCall<string>(DiskUtilsClass, "getRawEmulatedStoragePath"), "Raw Emulated Path: ");
            var secondary = OsUtils.JavaCall<AndroidJavaObject>(DiskUtilsClass, "getRawSecondaryStoragePaths");
            var secondaryPaths = AndroidJNIHelper.ConvertFromJNIArray<string[]>(secondary.GetRawObject());
            foreach (string path in secondaryPaths)
            {
                DumpPath(path, "Secondary Storage: ");
            }
            secondary = OsUtils.JavaCall<AndroidJavaObject>(DiskUtilsClass, "getExternalUSBPaths");
            secondaryPaths = AndroidJNIHelper.ConvertFromJNIArray<string[]>(secondary.GetRawObject());
            foreach (string path in secondaryPaths)
            {
                DumpPath(path, "External Usb Storage: ");
            }
        }

        /// <summary>
        /// A null path is logged and skipped so no null is passed to the Java space methods.
        /// </summary>
        private static void DumpPath(string path, string msg)
        {
            Log.Debug("DiskUsage", "Dump for {0} - {1}", msg, path);
            if (path == null)
            {
                Log.Debug("DiskUsage", "Path is null");
                return;
            }
            Log.Debug("DiskUsage", "Usable space - {0}", OsUtils.JavaCall<long>(DiskUtilsClass, "getUsableSpace", path));    
            Log.Debug("DiskUsage", "Free space - {0}", OsUtils.JavaCall<long>(DiskUtilsClass, "getFreeSpace", path));
            Log.Debug("DiskUsage", "Total space - {0}", OsUtils.JavaCall<long>(DiskUtilsClass, "getTotalSpace", path));
            Log.Debug("DiskUsage", "Used space - {0}", OsUtils.JavaCall<long>(DiskUtilsClass, "getUsedSpace", path));
        }
    }
}
