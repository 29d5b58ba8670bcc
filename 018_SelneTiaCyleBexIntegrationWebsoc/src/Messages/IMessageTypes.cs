/*
 * Every message keeps its raw Payload. Event messages add an event name and JSON data, and channel
 * messages add a channel. Control messages carry an Id, a type and an optional error, and the
 * handshake response adds a client id and a ping timeout.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.Integration.Websocket.Messages
{
    public interface IWebsocketMessage
    {
        string Payload { get; }
    }

    public interface IWebsocketEventMessage : IWebsocketMessage
    {
        string Event { get; }
        IJSonObject Data { get; }
    }

    public interface IWebsocketControlMessage : IWebsocketMessage
    {
        /// <summary>
        /// WebsocketClient uses the Id to mark a queued request as timed out.
        /// </summary>
        int Id { get; }
        ControlMessageType Type { get; }
        /// <summary>
        /// WebsocketClient treats a null Error as success; otherwise it turns the error into a
        /// WebsocketException.
        /// </summary>
        IWebsocketError Error { get; }
    }

    public interface IWebsocketChannelMessage : IWebsocketEventMessage
    {
        string Channel { get; }
    }

    public interface IWebsocketError
    {
        string Message { get; }
        string Name { get; }
    }

    public enum ControlMessageType
    {
        Unknown = 0, 
        Handshake,
        Subscribe,
        Unsubscribe,
        /// <summary>
        /// The protocols' name for Unknown: a reply read before it is matched to its request.
        /// </summary>
        Error = Unknown
    }
    
    public interface IHandshakeResponse : IWebsocketControlMessage
    {
        string ClientId { get; }
        TimeSpan PingTimeout { get; }
    }
}
