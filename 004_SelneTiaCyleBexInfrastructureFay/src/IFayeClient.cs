using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.Policies.Reconnect;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Infrastructure.Faye2
{
    /// <summary>
    /// Most events are raised on the client's background thread or from connection callbacks, not
    /// on the caller's thread. Exceptions from event handlers are caught and passed to
    /// InternalError. Exceptions from InternalError handlers are dropped. ConnectionPending and
    /// DebugAction handlers are not guarded. Start returns the pending startup promise if the
    /// client is already running.
    /// </summary>
    public interface IFayeClient : IDisposable
    {
        /// <summary>
        /// Timeout strategy that is applied between the retries.
        /// XXX - deprecated: please use BackoffStrategy.
        /// </summary>
        [Obsolete("Use BackoffStrategy")]
        IEscalationStrategy TimeoutStrategy { get; set; }

        /// <summary>
        /// Timeout strategy that is applied between the retries.
        /// </summary>
        IEscalationStrategy BackoffStrategy { get; set; }

        /// <summary>
        /// Strategy that can force quit current retry attempt
        /// </summary>
        IRetryStrategy RetryStrategy { get; set; }

        /// <summary>
        /// Checks if Faye client is running.
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// Event indicating faye connected to the aggregator
        /// </summary>
        event EventHandler Connected;

        /// <summary>
        /// Event indicating faye disconnected from the aggregator
        /// </summary>
        event EventHandler Disconnected;

        /// <summary>
        /// Event indicating we've successfully subscribed to the channel that was requested.
        /// Please note, this doesn't mean we subscribe to socket channel on HTTP (long-pool) communication.
        /// </summary>
        event EventHandler<JsonEventArg> ChannelSubscribed;

        /// <summary>
        /// Event indicating we've successfully unsubscribed from the channel that was requested.
        /// </summary>
        event EventHandler<JsonEventArg> ChannelUnsubscribed;

        /// <summary>
        /// Event indicating faye received long poll response from the aggregator
        /// (idle timeout, state change)
        /// </summary>
        event EventHandler<JsonEventArg> LongPollResponse;

        /// <summary>
        /// Event indicating faye connection to the aggregator failed
        /// </summary>
        event EventHandler ConnectionFailed;

        /// <summary>
        /// Event indicating Faye client watchdog timed out.
        /// NOTE: This event will be only dispatched when aggregator is cut-off from the internet without notice.
        /// (proxy/gateway crash, cable unplugged, etc.)
        /// </summary>
        event EventHandler WatchdogTimeout;

        /// <summary>
        /// Event indicating something unforeseen has happen.
        /// This usually means the scenario was never tested, or it's a bug.
        /// Failure is unexpected and should be addressed on a library level.
        /// </summary>
        event Action<Exception> InternalError;

        /// <summary>
        /// Event indicating faye couldn't connect to the aggregator.
        /// It's likely there is no network connection present.
        /// </summary>
        event Action<TimeSpan, long> ConnectionPending;

        /// <summary>
        /// Starts Faye client
        /// </summary>
        /// <returns></returns>
        IPromise Start();

        /// <summary>
        /// Stops Faye client
        /// </summary>
        /// <returns>IOutcome</returns>
        IPromise Stop(bool hardStop = false);

        /// <summary>
        /// Subscribes to the Faye channel
        /// </summary>
        /// <param name="channel">channel name</param>
        /// <param name="receiver">receiver action delegate</param>
        void Subscribe(string channel, Action<IJSonObject> receiver);

        /// <summary>
        /// Unsubscribes from the Faye channel
        /// </summary>
        /// <param name="channel">channel name</param>
        /// <param name="receiver">receiver action delegate</param>
        void Unsubscribe(string channel, Action<IJSonObject> receiver);

        /// <summary>
        /// Raised once all queued channel subscriptions and unsubscriptions have been answered,
        /// just before the first connect request that follows. Each new connection raises it again,
        /// and so does each later change to the set of channels.
        /// </summary>
        event Action FayeReady;

        /// <summary>
        /// Checks if the current connection uses the WebSocket transport.
        /// </summary>
        bool IsWebSocket { get; }

        /// <summary>
        /// Current Faye status
        /// </summary>
        FayeStatus Status { get; }

        /// <summary>
        /// Receives a text line on every status change and connection event. Handlers are called
        /// unguarded, so an exception escapes into the code that reported the change.
        /// </summary>
        event Action<string> DebugAction;
    }
}
