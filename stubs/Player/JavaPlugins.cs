// Stands in for the Java side of the build's Android plugins (com.selnetia.android.*): answers the calls the C# code makes through AndroidJavaClass, from the Player's own machine.
using System;
using System.IO;
using UnityEngine;

namespace StandIn.Player
{
    /// <summary>
    /// The plugin classes the start calls: the app's version (common.Utilities), the disk figures
    /// of the folder asked about (DiskUtils) and the native dialogs (common.DialogManager), which
    /// print what they show; nobody answers them. Any other class or method gives the type's
    /// default, as a Java call that returns nothing.
    /// </summary>
    public static class JavaPlugins
    {
        private const string Utilities = "com.selnetia.android.common.Utilities";
        private const string DiskUtils = "com.selnetia.android.DiskUtils";
        private const string DialogManager = "com.selnetia.android.common.DialogManager";
        private const string BuildVersion = "android.os.Build$VERSION";

        private static int _lastDialogId;

        public static void Install()
        {
            AndroidJavaObject.JavaSide = Answer;
        }

        private static object Answer(string className, string method, object[] args, Type returnType)
        {
            switch (className)
            {
                case Utilities:
                    return AnswerUtilities(method);
                case DiskUtils:
                    return AnswerDiskUtils(method, args);
                case DialogManager:
                    return AnswerDialogManager(method, args);
                case BuildVersion:
                    // The device's API level (a static field, read as a call is answered).
                    return method == "SDK_INT" ? (object)28 : null;
                default:
                    return null;
            }
        }

        private static object AnswerUtilities(string method)
        {
            switch (method)
            {
                case "getVersionName":
                    return Application.version;
                case "getVersionBuild":
                    return 1;
                case "getBuildManufacturer":
                    return "Google";
                default:
                    return null;
            }
        }

        // The figures of the drive that holds the folder asked about (the persistent data folder
        // when none is named), on a device with no secondary or USB storage.
        private static object AnswerDiskUtils(string method, object[] args)
        {
            string path = args != null && args.Length > 0 && args[0] is string ? (string)args[0] : Application.persistentDataPath;
            switch (method)
            {
                case "getFreeSpace":
                case "getUsableSpace":
                    return Drive(path).AvailableFreeSpace;
                case "getTotalSpace":
                    return Drive(path).TotalSize;
                case "getUsedSpace":
                    DriveInfo drive = Drive(path);
                    return drive.TotalSize - drive.TotalFreeSpace;
                case "getDataDirectoryPath":
                case "getRootPath":
                    return Application.persistentDataPath;
                case "getDownloadCacheDirectoryPath":
                    return Application.temporaryCachePath;
                case "getRawSecondaryStoragePaths":
                case "getExternalUSBPaths":
                    return new string[0];
                default:
                    return null;
            }
        }

        private static DriveInfo Drive(string path)
        {
            string folder = string.IsNullOrEmpty(path) || !Directory.Exists(path) ? Application.persistentDataPath : path;
            return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(folder)));
        }

        private static object AnswerDialogManager(string method, object[] args)
        {
            if (!method.StartsWith("Show", StringComparison.Ordinal))
            {
                return null;
            }
            _lastDialogId++;
            UnityEngine.Debug.Log(string.Format("Native dialog {0} ({1}): {2}", _lastDialogId, method, string.Join(" | ", Array.ConvertAll(args ?? new object[0], arg => Convert.ToString(arg)))));
            return _lastDialogId;
        }
    }
}
