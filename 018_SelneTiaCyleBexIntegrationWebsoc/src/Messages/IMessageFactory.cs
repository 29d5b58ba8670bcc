/*
 * Builds the handshake, subscribe and unsubscribe control requests that the client sends.
 */
namespace SelneTia.CyleBex.Integration.Websocket.Messages
{
    public interface IMessageFactory
    {
        IWebsocketControlMessage CreateHandshakeRequest();
        IWebsocketControlMessage CreateSubscribeRequest(string channel);
        IWebsocketControlMessage CreateUnsubscribeRequest(string channel);
    }
}
