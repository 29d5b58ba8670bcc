/*
 * Turns non-JSON text from the router into ping messages, reporting parser errors through OnError
 * and each parsed ping through OnPingReceived.
 */
using System;
using SelneTia.CyleBex.Integration.Websocket.Messages;

namespace SelneTia.CyleBex.Integration.Websocket.Impl.Watchers
{
    internal class PingWatcher
    {
        private readonly IMessageParser _messageParser;

        public PingWatcher(IMessageParser messageParser)
        {
            _messageParser = messageParser;
        }

        public event Action<Exception> OnError;
        public event Action<IWebsocketMessage> OnPingReceived;

        public void OnMessage(string msg)
        {
            if (string.IsNullOrEmpty(msg)) return;
            var failed = !_messageParser.TryParsePingMessage(msg, out var message, out var error);
            // The error is reported even when parsing succeeded, while the ping event fires only
            // on success.
            if (error != null) OnError?.Invoke(error);
            if (failed) return;
            OnPingReceived?.Invoke(message);
        }
    }
}
