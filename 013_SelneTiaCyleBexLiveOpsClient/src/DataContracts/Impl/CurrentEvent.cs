/*
 * Top-level current-event result holding the event summary and two push-channel settings as nested
 * JSON objects. Read builds each nested object from its key, and Write writes each non-null one
 * back as a nested object under the same key.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.Infrastructure.Rest;

namespace SelneTia.CyleBex.LiveOpsClient.DataContracts.Impl
{
    public class CurrentEvent : ICurrentEvent, IJSonSerializable
    {

        private const string EventsKey = "events";
        private const string FayeKey = "faye";
        private const string WsChannelKey = "ws_channel";
        
        public CurrentEvent() {}
        
        public IModelEvent Events { get; set; }

        public IPushSettings Faye { get; set; }

        public IPushSettings WsChannel { get; set; }

        /// <summary>
        /// ToObject creates each nested object as its concrete type, so after Read the properties
        /// hold ModelEvent and PushSettings instances, which the casts in Write require.
        /// </summary>
        public virtual void Read(IJSonObject input)
        {
            if (input.Contains(EventsKey) && !input[EventsKey].IsNull)
            {
                var jsonObject = input[EventsKey];
                Events = jsonObject.ToObject<ModelEvent>();
            }
            if (input.Contains(FayeKey) && !input[FayeKey].IsNull)
            {
                var jsonObject = input[FayeKey];
                Faye = jsonObject.ToObject<PushSettings>();
            }
            if (input.Contains(WsChannelKey) && !input[WsChannelKey].IsNull)
            {
                var jsonObject = input[WsChannelKey];
                // Faye and WsChannel share the PushSettings shape but are kept apart by their
                // keys.
                WsChannel = jsonObject.ToObject<PushSettings>();
            }
        }

        /// <summary>
        /// If an interface property is set to a different implementation, its cast throws
        /// InvalidCastException. Null properties are skipped and their keys are not written.
        /// </summary>
        public virtual void Write(IJSonWriter output)
        {
            if(Events != null)
            {
                var eventsObject = (ModelEvent) Events; // cast to the concrete type to avoid compile problems in the generated code
                using (var scope = output.WriteObject(EventsKey))
                    scope.Write(eventsObject);
            }
            if(Faye != null)
            {
                var fayeObject = (PushSettings) Faye; // cast to the concrete type to avoid compile problems in the generated code
                using (var scope = output.WriteObject(FayeKey))
                    scope.Write(fayeObject);
            }
            if(WsChannel != null)
            {
                var wsChannelObject = (PushSettings) WsChannel; // cast to the concrete type to avoid compile problems in the generated code
                using (var scope = output.WriteObject(WsChannelKey))
                    scope.Write(wsChannelObject);
            }
        }

        public override string ToString()
        {
            return ToJson();
        }

        /// <summary>
        /// Uses the same root-object wrapping as the other contracts, so the nested objects appear
        /// inside the top-level JSON object.
        /// </summary>
        public string ToJson()
        {
            var writer = new JSonWriter();
            using (var scope = writer.WriteObject())
                scope.Write(this);
            return writer.ToString();
        }   
    }
}
