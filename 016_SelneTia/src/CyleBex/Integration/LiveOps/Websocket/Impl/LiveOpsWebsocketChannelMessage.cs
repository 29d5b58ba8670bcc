/*
 * Reads a "#publish" event whose data holds a channel name and a nested data object, then replaces
 * Data with that nested object.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.Integration.Websocket.Messages;

namespace SelneTia.CyleBex.Integration.LiveOps.Websocket.Impl
{
	internal class LiveOpsWebsocketChannelMessage : LiveOpsWebsocketEventMessage, IWebsocketChannelMessage
	{
		private const string PublishEvent = "#publish";
		private const string DataKey = "data";
		private const string ChannelKey = "channel";
		
		public string Channel { get; private set; }

		public override bool Read(IJSonObject input)
		{
			if(!base.Read(input))
				return false;

			if (Event != PublishEvent)
				return false;

			if (Data.Contains(ChannelKey))
			{
				Channel = Data[ChannelKey].StringValue;
			}
			else
			{
				return false;
			}

			if (!Data.Contains(DataKey))
				return false;

			// After this line, Data holds only the inner payload and no longer contains the
			// channel key.
			Data = Data[DataKey];
			return true;
		}
	}
}
