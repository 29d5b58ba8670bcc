using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.CyleBex.Infrastructure.Logging
{
    /// <summary>
    /// Writes log lines to Unity's console: warnings as warnings, errors and worse as errors, the
    /// rest as plain logs. A line reads "[source] message" when it has a source.
    /// </summary>
    public class ConsoleLogTarget : LogTarget
    {
        protected override void InternalLog(string message, LogLevel logLevel, object source = null, long timestamp = 0)
        {
            var line = source == null ? message : string.Format("[{0}] {1}", source, message);
            switch (logLevel)
            {
                case LogLevel.Warn:
                    UnityEngine.Debug.LogWarning(line);
                    break;
                case LogLevel.Error:
                case LogLevel.Exception:
                case LogLevel.Fatal:
                    UnityEngine.Debug.LogError(line);
                    break;
                default:
                    UnityEngine.Debug.Log(line);
                    break;
            }
        }
    }
}
