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
        /// <summary>
        /// A connection came back after it was lost.
        /// </summary>
        event Action Reconnected;
        IEscalationStrategy TimeoutStrategy { get; set; }
        IRetryStrategy RetryStrategy { get; set; }

        void StartFaye();
        void StopFaye();
        /// <summary>
        /// With reconnect the client starts again at once; without, it stays stopped until the
        /// next StartFaye.
        /// </summary>
        void StopFaye(bool reconnect);
        /// <summary>
        /// While set, every long-poll answer is written to the log.
        /// </summary>
        bool IsDebug { get; set; }
        /// <summary>
        /// Raised when the client fails to start.
        /// </summary>
        event Action<Exception> InternalError;

        /// <summary>
        /// Pushes with that event name are read by parse and published on the router.
        /// </summary>
        void RegisterEventParser<TType>(string eventName, Func<CodeTitans.JSon.IJSonObject, TType> parse) where TType : class;
    }
}
