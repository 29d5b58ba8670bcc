namespace SelneTia.CyleBex.Core.Logging
{
    using System;
    using System.Collections.Generic;

    public interface ILogger
    {
        void AddLogTarget(ILogTarget target, LogLevel level = LogLevel.Debug);
    }

    /// <summary>
    /// Formats each line once and hands it to every target whose level it reaches. With no
    /// target added, lines go nowhere.
    /// </summary>
    public class Logger : ILogger
    {
        private static Logger _instance;

        private readonly List<KeyValuePair<ILogTarget, LogLevel>> _targets =
            new List<KeyValuePair<ILogTarget, LogLevel>>();

        public static Logger Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Logger();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The target gets the lines at this level or above.
        /// </summary>
        public void AddLogTarget(ILogTarget target, LogLevel level = LogLevel.Debug)
        {
            _targets.Add(new KeyValuePair<ILogTarget, LogLevel>(target, level));
        }

        internal void Write(LogLevel level, object source, string format, params object[] args)
        {
            if (_targets.Count == 0)
            {
                return;
            }

            // A line without arguments is taken as it is, so braces in it need no escaping.
            var message = args == null || args.Length == 0 ? format : string.Format(format, args);
            var timestamp = DateTime.Now.Ticks;

            for (var i = 0; i < _targets.Count; i++)
            {
                if (level >= _targets[i].Value)
                {
                    _targets[i].Key.Log(message, level, source, timestamp);
                }
            }
        }
    }
}
