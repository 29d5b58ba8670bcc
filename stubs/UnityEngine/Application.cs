// Stand-in for UnityEngine.Application (Unity engine): paths, version and platform as the Player sets them, the log callback, OpenURL and Quit.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static readonly Dictionary<LogType, StackTraceLogType> _stackTraceLogTypes = new Dictionary<LogType, StackTraceLogType>();
        private static readonly string _root = Path.Combine(Path.GetTempPath(), "UnityEngineStandIn");

        /// <summary>
        /// Fixed values under the system temp folder stand in for what Unity takes from the device
        /// and the player settings. Every run starts as a Windows player in English on a local
        /// network until something assigns other values.
        /// </summary>
        static Application()
        {
            dataPath = Path.Combine(_root, "Data");
            persistentDataPath = Path.Combine(_root, "Persistent");
            streamingAssetsPath = Path.Combine(_root, "StreamingAssets");
            temporaryCachePath = Path.Combine(_root, "Cache");
            platform = RuntimePlatform.WindowsPlayer;
            version = "1.0";
            productName = "Player";
            identifier = "com.player";
            isPlaying = true;
            systemLanguage = SystemLanguage.English;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            targetFrameRate = -1;
        }

        // The paths, version and platform have setters here so that the Player can set them.
        public static string dataPath { get; set; }

        public static string persistentDataPath { get; set; }

        public static string streamingAssetsPath { get; set; }

        public static string temporaryCachePath { get; set; }

        public static RuntimePlatform platform { get; set; }

        public static string version { get; set; }

        public static string productName { get; set; }

        public static string identifier { get; set; }

        public static bool isPlaying { get; set; }

        public static SystemLanguage systemLanguage { get; set; }

        public static NetworkReachability internetReachability { get; set; }

        public static int targetFrameRate { get; set; }

        public static event LogCallback logMessageReceived;

        // No browser here: the address is logged.
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            // Only sets Core.Engine.QuitRequested, where Unity's Quit shuts the running player
            // down.
            Core.Engine.QuitRequested = true;
        }

        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType)
        {
            _stackTraceLogTypes[logType] = stackTraceType;
        }

        internal static void Report(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler == null)
            {
                return;
            }
            if (stackTrace == null)
            {
                StackTraceLogType traceType;
                // Only None changes the outcome here: ScriptOnly and Full both get the same
                // extracted trace, whereas Unity's Full also adds native frames.
                bool none = _stackTraceLogTypes.TryGetValue(type, out traceType) && traceType == StackTraceLogType.None;
                stackTrace = none ? string.Empty : StackTraceUtility.ExtractStackTrace();
            }
            handler(condition, stackTrace, type);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }
}
