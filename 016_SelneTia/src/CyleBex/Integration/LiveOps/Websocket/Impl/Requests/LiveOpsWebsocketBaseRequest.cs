/*
 * Holds an outgoing control request and builds its JSON again on every Payload read. The object
 * has an "event" member, which is "#" followed by the type's string form, and a "cid" member
 * holding the id. Subclasses add members through WriteToJson.
 */
using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.Integration.Websocket.Messages;

namespace SelneTia.CyleBex.Integration.LiveOps.Websocket.Impl.Requests
{
	internal class LiveOpsWebsocketBaseRequest : IWebsocketControlMessage
    {
	    private const string EventKey = "event";
	    private const string IdKey = "cid";

	    public LiveOpsWebsocketBaseRequest(int id, ControlMessageType msgEvent)
	    {
		    Id = id;
		    Type = msgEvent;
	    }

	    public int Id { get; private set; }
	    public ControlMessageType Type { get; private set; }
	    
	    public IWebsocketError Error { get; private set; }
	    
	    public string Payload
	    {
		    get
		    {
			    var writer = new JSonWriter();
			    writer.WriteObjectBegin();
			    writer.WriteMember(EventKey, $"#{Type.AsString()}");
			    writer.WriteMember(IdKey, Id);
			    // The hook runs before the object is closed, so whatever an override writes ends
			    // up inside the same JSON object.
			    WriteToJson(writer);
			    writer.WriteObjectEnd();
			    var result = writer.ToString();
			    writer.Dispose();
			    return result;
		    }
	    }

	    /// <summary>
	    /// The default writes nothing, which leaves a handshake request with only the event and cid
	    /// members.
	    /// </summary>
	    protected virtual void WriteToJson(IJSonWriter writer)
	    {
	    }
    }
}
