/*
 * Base for log sinks: Log first tries to queue the subclass's InternalLog as a zero-delay deferred
 * call, and writes the entry directly on the calling thread when no call object comes back.
 */
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Logging;
using System;

namespace SelneTia.CyleBex.Infrastructure.Logging
{
    public abstract class LogTarget : ILogTarget
    {

        public void Log(string message, LogLevel logLevel, object source = null, long timestamp = 0)
        {
            var call = GenericDeferredCall.Execute(TimeSpan.Zero, () => InternalLog(message, logLevel, source, timestamp), false, true);
            if (call == null)
            {
                InternalLog(message, logLevel, source, timestamp);
            }
        }

        protected abstract void InternalLog(string message, LogLevel logLevel, object source = null, long timestamp = 0);
    }
}
