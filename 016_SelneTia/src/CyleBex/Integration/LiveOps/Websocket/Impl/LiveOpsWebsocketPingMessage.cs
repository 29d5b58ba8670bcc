/*
 * Treats a non-empty string as a ping when "#" followed by digits appears anywhere in it, such as
 * "#12". Payload keeps the text even when Read returns false.
 */
using System.Text.RegularExpressions;
using SelneTia.CyleBex.Integration.Websocket.Messages;

namespace SelneTia.CyleBex.Integration.LiveOps.Websocket.Impl
{
	internal class LiveOpsWebsocketPingMessage : IWebsocketMessage
	{
		private const string Pattern = "#\\d+";
		public string Payload { get; private set; }
	
		public bool Read(string input)
		{
			if (string.IsNullOrEmpty(input))
				return false;

			Payload = input;
			return Regex.IsMatch(input, Pattern);
		}
	}
}
