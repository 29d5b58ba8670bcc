/*
 * Wraps a websocket error as an exception, keeping its Message as the exception message and its
 * Name.
 */
using System;
using SelneTia.CyleBex.Integration.Websocket.Messages;

namespace SelneTia.CyleBex.Integration.Websocket
{
    public class WebsocketException : Exception
    {
        public string Name { get; }

        public WebsocketException(IWebsocketError error) : base(error.Message)
        {
            Name = error.Name;
        }
    }
}
