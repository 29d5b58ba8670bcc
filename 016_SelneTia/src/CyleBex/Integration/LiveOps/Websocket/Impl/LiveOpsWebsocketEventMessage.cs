/*
 * Reads a JSON object that needs both an "event" member and a "data" member, and stores each one
 * along with the raw text. Read returns false when either member is missing.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.Integration.Websocket.Messages;

namespace SelneTia.CyleBex.Integration.LiveOps.Websocket.Impl
{
    public class LiveOpsWebsocketEventMessage : IWebsocketEventMessage
    {
        private const string EventKey = "event";
        private const string DataKey = "data";

		public string Payload { get; private set; }
		
        public string Event { get; private set; }
        /// <summary>
        /// The setter is protected so a subclass can swap Data for a nested part after the base
        /// read.
        /// </summary>
        public IJSonObject Data { get; protected set; }
        
        public virtual bool Read(IJSonObject input)
        {
	        // Payload is set first, so it keeps the input text even when Read then fails.
	        Payload = input.ToString();
	        
            if (input.Contains(EventKey))
            {
                Event = input[EventKey].StringValue;
            }
            else
            {
                return false;
            }

            if (input.Contains(DataKey))
            {
	            Data = input[DataKey];
            }
            else
            {
                return false;
            }

            return true;
        }
    }
}
