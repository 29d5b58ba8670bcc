/*
 * Creates progression-meter expiration timers by wrapping the given delay and callback in a
 * SystemDeferredCall.
 */
using System;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Domains.ProgressionMeter;

namespace SelneTia.CyleBex.Integration.ProgressionMeter.Impl
{
    public class ExpirationTimerFactory : IExpirationTimerFactory
    {
        public IDeferredCall Create(TimeSpan time, Action onExpired)
        {
            return new SystemDeferredCall(time, onExpired);
        }
    }
}
