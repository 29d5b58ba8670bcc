// Stands in for the Java side of the build's Android plugins (com.selnetia.android.*): answers the calls the C# code makes through AndroidJavaClass, from the Player's own machine.
using System;
using System.IO;
using UnityEngine;

namespace StandIn.Player
{
    /// <summary>
    /// The plugin classes the start calls: the app's version (common.Utilities), the disk figures
    /// of the folder asked about (DiskUtils) and the native dialogs (common.DialogManager), which
    /// print what they show and are answered by a typed line (AnswerDialog). Any other class or
    /// method gives the type's default, as a Java call that returns nothing.
    /// </summary>
    public static class JavaPlugins
    {
        private const string Utilities = "com.selnetia.android.common.Utilities";
        private const string DiskUtils = "com.selnetia.android.DiskUtils";
        private const string DialogManager = "com.selnetia.android.common.DialogManager";
        private const string BuildVersion = "android.os.Build$VERSION";
        // The object the dialog plugin sends its answers to (UnitySendMessage), by its name.
        private const string DialogReceiver = "CashmanNativeDialogModel";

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
                    return method == "SDK_INT" ? 28 : null;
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

        /// <summary>
        /// The user's press on a native dialog's button, "submit" (decide or close) or "cancel",
        /// for the dialog of that id (the last one shown when none is given): the plugin sends
        /// OnSubmit or OnCancel with the id to the dialog's receiving object.
        /// </summary>
        public static void AnswerDialog(string button, string id)
        {
            string method = button == "submit" ? "OnSubmit" : button == "cancel" ? "OnCancel" : null;
            GameObject receiver = GameObject.Find(DialogReceiver);
            if (method == null || receiver == null)
            {
                UnityEngine.Debug.LogWarning(method == null ? "A dialog is answered with submit or cancel" : "No " + DialogReceiver + " object receives the dialog's answer");
                return;
            }
            receiver.SendMessage(method, id ?? _lastDialogId.ToString());
        }
    }
}
