namespace SelneTia.CyleBex.Core.Logging
{
    /// <summary>
    /// Entry points for logging: source is the caller (this, a tag or any object), the rest is a
    /// string.Format pattern and its arguments.
    /// </summary>
    public static class Log
    {
        public static void Debug(object source, string format, params object[] args)
        {
            Logger.Instance.Write(LogLevel.Debug, source, format, args);
        }

        public static void Info(object source, string format, params object[] args)
        {
            Logger.Instance.Write(LogLevel.Info, source, format, args);
        }

        public static void Warn(object source, string format, params object[] args)
        {
            Logger.Instance.Write(LogLevel.Warn, source, format, args);
        }

        public static void Error(object source, string format, params object[] args)
        {
            Logger.Instance.Write(LogLevel.Error, source, format, args);
        }

        public static void Fatal(object source, string format, params object[] args)
        {
            Logger.Instance.Write(LogLevel.Fatal, source, format, args);
        }
    }
}
