namespace SelneTia.CyleBex.Core.Logging
{
    /// <summary>
    /// Where log lines go: the console, the native log, a buffer, the server. The message is
    /// already formatted; timestamp is in DateTime ticks.
    /// </summary>
    public interface ILogTarget
    {
        void Log(string message, LogLevel logLevel, object source = null, long timestamp = 0);
    }
}
