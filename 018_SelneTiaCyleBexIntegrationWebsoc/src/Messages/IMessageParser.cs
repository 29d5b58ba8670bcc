/*
 * Try-style parsers that turn incoming JSON into control or channel messages and a raw string into
 * a ping, returning false with an exception.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.Integration.Websocket.Messages
{
    public interface IMessageParser
    {
        bool TryParseControlMessage(IJSonObject json, ControlMessageType type, out IWebsocketControlMessage output,
            out Exception error);

        bool TryParseChannelMessage(IJSonObject json, out IWebsocketChannelMessage message, out Exception error);
        bool TryParsePingMessage(string msg, out IWebsocketMessage message, out Exception error);
    }
}
