/*
 * Builds outgoing control requests that carry rising ids, and turns incoming JSON or text into
 * reply, channel or ping message objects. All three create methods take their id from one counter
 * kept per instance, so the first request gets 1 and each later one gets the next number. The
 * parse methods share one pattern: pick a reader, call its Read and return what it returns. An
 * exception is caught and handed back through error, with output set to null, so callers must
 * check both the bool and error.
 */
using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.Integration.Websocket.Messages;

namespace SelneTia.CyleBex.Integration.LiveOps.Websocket.Impl
{
    public class LiveOpsMessagingProtocol : IMessageFactory, IMessageParser
    {
        private int _nextMessageId;
        
        #region IMessageFactory
        
        public IWebsocketControlMessage CreateHandshakeRequest()
        {
            return new Requests.LiveOpsWebsocketBaseRequest(GetNextId(), ControlMessageType.Handshake);
        }

        public IWebsocketControlMessage CreateSubscribeRequest(string channel)
        {
            // Subscribe and unsubscribe use the same request class, and only the type passed in
            // differs; that type becomes the event member of the JSON.
            return new Requests.LiveOpsSubscribeWebsocketRequest(GetNextId(), ControlMessageType.Subscribe, channel);
        }

        public IWebsocketControlMessage CreateUnsubscribeRequest(string channel)
        {
            return new Requests.LiveOpsSubscribeWebsocketRequest(GetNextId(), ControlMessageType.Unsubscribe, channel);
        }
        #endregion
        
        #region IMessageParser
        public bool TryParseControlMessage(IJSonObject json, ControlMessageType type, out IWebsocketControlMessage output, out Exception error)
        {
            try
            {
                Responses.LiveOpsWebsocketBaseResponse response;

                // Handshake replies get a reader that also takes the client id and ping timeout,
                // while Error, Subscribe and Unsubscribe replies share the base reader.
                switch (type)
                {
                    case ControlMessageType.Handshake:
                        response = new Responses.LiveOpsWebsocketHandshakeResponse();
                        break;
                    
                    case ControlMessageType.Error:
                    case ControlMessageType.Subscribe:
                    case ControlMessageType.Unsubscribe:
                        response = new Responses.LiveOpsWebsocketBaseResponse();
                        break;
                    
                    default:
                        // Any other type throws here, and the catch below turns that into false
                        // with the exception in error.
                        throw new ArgumentOutOfRangeException(nameof(type), type, null);
                }

                var result = response.Read(json);
                // Output is set even when Read returned false, so a caller can get a partly filled
                // message together with false.
                output = response;
                error = null;
                return result;
            }
            catch (Exception e)
            {
                output = null;
                error = e;
                return false;
            }
        }

        public bool TryParseChannelMessage(IJSonObject json, out IWebsocketChannelMessage output, out Exception error)
        {
            try
            {
                var message = new LiveOpsWebsocketChannelMessage();
                var result = message.Read(json);
                output = message;
                error = null;
                return result;
                
            }
            catch (Exception e)
            {
                output = null;
                error = e;
                return false;
            }
        }

        public bool TryParsePingMessage(string msg, out IWebsocketMessage output, out Exception error)
        {
            try
            {
                var message = new LiveOpsWebsocketPingMessage();
                var result = message.Read(msg);
                output = message;
                error = null;
                return result;
            }
            catch (Exception e)
            {
                output = null;
                error = e;
                return false;
            }
        }
        #endregion

        /// <summary>
        /// The counter is incremented before it is read, so the first id is 1.
        /// </summary>
        private int GetNextId()
        {
            return ++_nextMessageId;
        }
    }
}
