/*
 * Routes incoming Faye messages by their "event" field to registered parsers. Each parser converts
 * the message and publishes the result on the data router. Messages with no event name, or with a
 * name that has no parser, are only logged.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration.Faye.Impl
{
    internal class FayeChannelDispatcher
    {
        private readonly IDataRouterService _router;
        private readonly IDictionary<string, FayeParser> _parsers = new Dictionary<string, FayeParser>();

        public FayeChannelDispatcher(IDataRouterService router)
        {
            _router = router;
        }

        public void RegisterParser(string messageType, FayeParser parser)
        {
            // Dictionary.Add throws ArgumentException when the type is already registered, so each
            // event name can have only one parser.
            _parsers.Add(messageType, parser);
        }

        public void UnregisterParser(string messageType)
        {
            _parsers.Remove(messageType);
        }

        public void HandleMessage(IJSonObject json)
        {
            string eventType = null;
            if (json.Contains("event"))
            {
                eventType = json["event"].StringValue;
            }

            // Covers a missing "event" key, an empty value and a name with no parser. The debug
            // log runs through the scheduler rather than on the thread that delivered the message.
            if (string.IsNullOrEmpty(eventType) || !_parsers.ContainsKey(eventType))
            {
                Scheduler.Instance.SubmitAction(() => Log.Debug(this, string.Format("Unknown Faye event: {0}", eventType)));
            }
            else
            {
                // The parser runs on the calling thread, which for Faye subscriptions is the
                // client's thread; only the publish step is moved to the scheduler.
                _parsers[eventType].HandleMessageRouting(_router, json);
            }
        }
    }
}
