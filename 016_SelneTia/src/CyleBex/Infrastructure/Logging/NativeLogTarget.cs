using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.CyleBex.Infrastructure.Logging
{
    /// <summary>
    /// Writes log lines to the device's own log (Android's, under the tag "CyleBex"), where the
    /// platform tools read them. On other platforms there is no such log and nothing is written.
    /// </summary>
    public class NativeLogTarget : LogTarget
    {
        private const string Tag = "CyleBex";
        private const string AndroidLogClass = "android.util.Log";

        protected override void InternalLog(string message, LogLevel logLevel, object source = null, long timestamp = 0)
        {
            if (UnityEngine.Application.platform != RuntimePlatform.Android)
            {
                return;
            }

            var line = source == null ? message : string.Format("[{0}] {1}", source, message);
            using (var log = new AndroidJavaClass(AndroidLogClass))
            {
                log.CallStatic<int>(Method(logLevel), Tag, line);
            }
        }

        /// <summary>
        /// The android.util.Log method of each level.
        /// </summary>
        private static string Method(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Debug:
                    return "d";
                case LogLevel.Info:
                    return "i";
                case LogLevel.Warn:
                    return "w";
                default:
                    return "e";
            }
        }
    }
}
