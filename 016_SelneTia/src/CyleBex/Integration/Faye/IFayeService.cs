using System;
using SelneTia.CyleBex.Infrastructure.Reconnect;

namespace SelneTia.CyleBex.Integration.Faye
{
    /// <summary>
    /// Lifecycle of the real-time messaging connection; the strategies decide how timeouts escalate
    /// and how reconnects are retried.
    /// </summary>
    public interface IFayeService
    {
        /// <summary>
        /// Raised apart from Connected, so a handler that needs live subscriptions should wait for
        /// this one.
        /// </summary>
        event Action ConnectedAndSubscribed;
        event Action Disconnected;
        event Action Connected;
        event Action ConnectionFailed;
        IEscalationStrategy TimeoutStrategy { get; set; }
        IRetryStrategy RetryStrategy { get; set; }

        void StartFaye();
        void StopFaye();
    }
}
