/*
 * Adds the channel name to the request JSON under the "data" key, written after the event and cid
 * members that the base request emits, for example "data":"news".
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.Integration.Websocket.Messages;

namespace SelneTia.CyleBex.Integration.LiveOps.Websocket.Impl.Requests
{
	internal class LiveOpsSubscribeWebsocketRequest : LiveOpsWebsocketBaseRequest
	{
		private readonly string _channel;
		private const string ChannelKey = "data";
		
		public LiveOpsSubscribeWebsocketRequest(int id, ControlMessageType msgEvent, string channel) : base(id, msgEvent)
		{
			_channel = channel;
		}

		protected override void WriteToJson(IJSonWriter writer)
		{
			writer.WriteMember(ChannelKey, _channel);
		}
	}
}
