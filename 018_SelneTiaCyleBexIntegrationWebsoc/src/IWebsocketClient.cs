/*
 * Contract for a websocket client: Initialise with a url, Connect, subscribe channels with a JSON
 * receiver, unsubscribe, then Disconnect. Each connection or channel operation returns a promise
 * that settles later. Status changes, connects, disconnects and internal errors are reported
 * through events.
 */
using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.Policies.Reconnect;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Websocket;

namespace SelneTia.CyleBex.Integration.Websocket
{
    public interface IWebsocketClient : IDisposable
    {
        void Initialise(string url);

        IEscalationStrategy BackOffStrategy { get; set; }
        IRetryStrategy RetryStrategy { get; set; }
        LogLevel LogLevel { get; set; }
        bool AutoManageConnection { get; set; }

        bool Connected { get; }
        event Action OnConnect;
        event Action OnDisconnect;
        event Action<WebsocketStatus, string> OnStateChanged;
        event Action<Exception> OnInternalError;
        TimeSpan RequestTimeout { get; set; }
        TimeSpan AdditionalPingTimeout { get; set; }

        IPromise Connect();

        IPromise SubscribeTo(string channel, Action<IJSonObject> receiver);
        IPromise UnsubscribeFrom(string channel);
        IPromise Disconnect();
    }
}
