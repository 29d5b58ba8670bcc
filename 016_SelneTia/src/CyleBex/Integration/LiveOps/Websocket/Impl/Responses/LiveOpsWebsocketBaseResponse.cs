/*
 * Reads a control reply, keeping its raw text, the required "rid" number as Id and, if present, an
 * "error" object.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.Integration.Websocket.Messages;

namespace SelneTia.CyleBex.Integration.LiveOps.Websocket.Impl.Responses
{
	internal class LiveOpsWebsocketBaseResponse : IWebsocketControlMessage
	{
        private const string ResponseIdKey = "rid";
        private const string ErrorKey = "error";

        public LiveOpsWebsocketBaseResponse()
		{
		}

		public int Id { get; private set; }
		public string Payload { get; private set; }
		public IWebsocketError Error { get; private set; }

        /// <summary>
        /// The default is Error and only the handshake subclass overrides it, so Subscribe and
        /// Unsubscribe replies read with this class also report Error.
        /// </summary>
        public virtual ControlMessageType Type => ControlMessageType.Error;

        public virtual bool Read(IJSonObject input)
        {
	        // Payload is set before any check, so it holds the text even when "rid" is missing.
	        Payload = input.ToString();
	        
            if (!input.Contains(ResponseIdKey))
            {
                return false;
            }

            Id = input[ResponseIdKey].Int32Value;

	        // A reply that carries an error still returns true, so callers must look at Error
	        // rather than the bool to find failure.
	        if (!input.Contains(ErrorKey)) return true;
	            
	        var error = new LiveOpsWebsocketError();
	        error.Read(input[ErrorKey]);
	        Error = error;

	        return true;
        }
    }
}
