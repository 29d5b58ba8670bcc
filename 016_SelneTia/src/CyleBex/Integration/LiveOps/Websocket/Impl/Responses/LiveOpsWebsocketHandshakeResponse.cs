/*
 * Extends the base reply with handshake data. After the base checks pass, it requires a "data"
 * object and reads an optional client id and ping timeout from it. The timeout arrives as a number
 * of milliseconds, so 25000 becomes a 25-second TimeSpan. When a key is absent, ClientId stays
 * null or PingTimeout stays TimeSpan.Zero.
 */
using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.Integration.Websocket.Messages;

namespace SelneTia.CyleBex.Integration.LiveOps.Websocket.Impl.Responses
{
	internal class LiveOpsWebsocketHandshakeResponse : LiveOpsWebsocketBaseResponse, IHandshakeResponse
    {
        private const string ClientIdKey = "id";
        private const string PingTimeoutKey = "pingTimeout";
        private const string DataKey = "data";

        public LiveOpsWebsocketHandshakeResponse()
        {
        }

        public override ControlMessageType Type => ControlMessageType.Handshake;

        public string ClientId { get; private set; }
        public TimeSpan PingTimeout { get; private set; }

        public override bool Read(IJSonObject input)
		{
			// A reply without "rid" fails here before "data" is checked.
			if(!base.Read(input)) return false;

			if (!input.Contains(DataKey))
				return false;

			var data = input[DataKey];
			
			if (data.Contains(ClientIdKey))
			{
				ClientId = data[ClientIdKey].StringValue;
			}
			
			if (data.Contains(PingTimeoutKey))
			{
				var pingTimeoutMs = data[PingTimeoutKey].DoubleValue;
				PingTimeout = TimeSpan.FromMilliseconds(pingTimeoutMs);
			}
			
			return true;
        }
    }
}
