// Stand-in for UnityEngine.Debug, UnityEngine.LogType and UnityEngine.StackTraceUtility (Unity engine): log lines to the console by level, and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum StackTraceLogType
    {
        None = 0,
        ScriptOnly = 1
    }

    public class Debug
    {
        // What Debug.unityLogger answers: whether lines are logged, and up to which level.
        public sealed class UnityLogger
        {
            public UnityLogger()
            {
                logEnabled = true;
                filterLogType = LogType.Log;
            }

            public bool logEnabled { get; set; }

            public LogType filterLogType { get; set; }

            internal bool IsLogTypeAllowed(LogType logType)
            {
                if (!logEnabled)
                {
                    return false;
                }
                return logType == LogType.Exception || filterLogType == LogType.Exception || logType <= filterLogType;
            }
        }

        private static readonly UnityLogger _logger = new UnityLogger();

        public static UnityLogger unityLogger
        {
            get { return _logger; }
        }

        public static UnityLogger logger
        {
            get { return _logger; }
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message, null);
        }

        /// <summary>
        /// The context argument of this and the other context overloads is dropped in this stub,
        /// unlike Unity, which ties the logged line to that object so the Editor can highlight it.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write(LogType.Log, message, null);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args), null);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message, null);
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, message, null);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(format, args), null);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message, null);
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, message, null);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args), null);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        private static void Write(LogType type, object message, string stackTrace)
        {
            if (!_logger.IsLogTypeAllowed(type))
            {
                return;
            }
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Log)
            {
                Console.Out.WriteLine(text);
            }
            else
            {
                Console.Error.WriteLine(string.Format("[{0}] {1}", type, text));
                if (type == LogType.Exception && stackTrace.Length > 0)
                {
                    Console.Error.WriteLine(stackTrace);
                }
            }
            Application.Report(text, stackTrace, type);
        }
    }

    public class StackTraceUtility
    {
        public static string ExtractStackTrace()
        {
            return new System.Diagnostics.StackTrace(1, true).ToString();
        }
    }
}
