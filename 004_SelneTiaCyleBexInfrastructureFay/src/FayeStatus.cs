using System.Collections.Generic;

namespace SelneTia.CyleBex.Infrastructure.Faye2
{
    /// <summary>
    /// Status of the Faye client
    /// </summary>
    public enum FayeStatus
    {
        /// <summary> Faye has not been started .
        ///
        /// </summary>
        NotInitialized,

        /// <summary>
        /// Faye starting
        /// </summary>
        Starting,

        /// <summary>
        /// Faye client started, trying to make contact.
        /// </summary>
        Launching,
        /// <summary>
        /// Set after each connection is torn down and when the server reports a disconnect.
        /// </summary>
        Disconnected,
        /// <summary>
        /// Set just before the handshake is sent.
        /// </summary>
        Connecting,

        /// <summary>
        /// Faye has fetched the clientId and attempt to subscribe to local
        /// subscriptions.
        /// </summary>
        Subscribing,

        /// <summary>
        /// Faye has subscribed to all subscriptions.
        /// </summary>
        Subscribed,

        /// <summary>
        /// Faye unsubscribing to subscription
        /// </summary>
        Unsubscribing,

        /// <summary>
        /// Faye has unsubscribed to subscription
        /// </summary>
        Unsubscribed,

        /// <summary>
        /// Set while a pushed message is handed to the channel's receivers.
        /// </summary>
        Processing,
        /// <summary>
        /// A connect request is outstanding and the client waits for the server's reply.
        /// </summary>
        Waiting,
        /// <summary>
        /// The server has answered a connect request.
        /// </summary>
        WaitingDone,
        /// <summary>
        /// The connection has reported itself connected.
        /// </summary>
        Connected,

        /// <summary>
        /// Faye client is stopping
        /// </summary>
        Stopping,

        /// <summary>
        /// ConnectionFailed
        /// </summary>
        ConnectionFailed,
        /// <summary>
        /// Internal error
        /// </summary>
        InternalError
    }

    /// <summary>
    /// Map needs an entry for every FayeStatus member; a missing one makes AsString throw
    /// KeyNotFoundException.
    /// </summary>
    internal static class StatusExtension
    {
        public static string AsString(this FayeStatus status)
        {
            return Map[status];
        }
        private static IDictionary<FayeStatus, string> Map = new Dictionary<FayeStatus, string>
                                    {
                                        { FayeStatus.NotInitialized, "NotInitialized" },
                                        { FayeStatus.Starting, "Starting" },
                                        { FayeStatus.Launching, "Launching" },
                                        { FayeStatus.Disconnected, "Disconnected" },
                                        { FayeStatus.Connecting, "Connecting" },
                                        { FayeStatus.Subscribing, "Subscribing" },
                                        { FayeStatus.Subscribed, "Subscribed" },
                                        { FayeStatus.Unsubscribing, "Unsubscribing" },
                                        { FayeStatus.Unsubscribed, "Unsubscribed" },
                                        { FayeStatus.Processing, "Processing" },
                                        { FayeStatus.Waiting, "Waiting" },
                                        { FayeStatus.Connected, "Connected" },
                                        { FayeStatus.WaitingDone, "WaitingDone" },
                                        { FayeStatus.Stopping, "Stopping" },
                                        { FayeStatus.ConnectionFailed, "ConnectionFailed" },
                                        { FayeStatus.InternalError, "InternalError" }
                                    };
    }
}
