/*
 * Reads the optional "message" and "name" strings of an error object. A missing key leaves that
 * property null, and Read never fails.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.Integration.Websocket.Messages;

namespace SelneTia.CyleBex.Integration.LiveOps.Websocket.Impl.Responses
{
	internal class LiveOpsWebsocketError : IWebsocketError
	{
		private const string MessageKey = "message";
		private const string NameKey = "name";
		
		public string Message { get; private set; }
		public string Name { get; private set; }
		
		public void Read(IJSonObject input)
		{
			if (input.Contains(MessageKey))
			{
				Message = input[MessageKey].StringValue;
			}
			
			if (input.Contains(NameKey))
			{
				Name = input[NameKey].StringValue;
			}
		}
	}
}
