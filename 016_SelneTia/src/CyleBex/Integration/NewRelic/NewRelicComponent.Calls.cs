/*
 * Forwards the start, flush, event, request and interaction calls of the component to `Service`
 * unchanged. The service enforces the needed order: nothing reaches the agent until `Startup` has
 * run, and `Flush` must be called repeatedly to send queued events.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure.NewRelic;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Integration.NewRelic
{
    /// <summary>
    /// The events, interactions and start of the service, passed on like the others.
    /// </summary>
    public partial class NewRelicComponent
    {
        /// <summary>
        /// Must run before `Flush` can send anything, since the service sends only once
        /// initialised.
        /// </summary>
        public void Startup(string appToken, NewRelicAgent.AgentLogLevel logLevel)
        {
            Service.Startup(appToken, logLevel);
        }

        /// <summary>
        /// Queued events stay queued if this is never called.
        /// </summary>
        public void Flush()
        {
            Service.Flush();
        }

        public void RecordEvent(string name, IDictionary<string, object> eventPayload = null)
        {
            Service.RecordEvent(name, eventPayload);
        }

        public void RecordSuccessfulRequest(HttpRequest request, HttpResponse response)
        {
            Service.RecordSuccessfulRequest(request, response);
        }

        public void RecordFailedRequest(HttpRequest request, HttpResponse response, string errorMessage = null)
        {
            Service.RecordFailedRequest(request, response, errorMessage);
        }

        /// <summary>
        /// Reads and writes the service's flag directly; turning it off makes start and trace calls
        /// return at once.
        /// </summary>
        public bool AreInteractionsEnabled
        {
            get { return Service.AreInteractionsEnabled; }
            set { Service.AreInteractionsEnabled = value; }
        }

        public void StartInteraction(string interactionName, NewRelicMethodInfo method = null, IDictionary<string, object> eventPayload = null)
        {
            Service.StartInteraction(interactionName, method, eventPayload);
        }

        public void TraceMethod(NewRelicMethodInfo method, bool startTrace = true, IDictionary<string, object> eventPayload = null)
        {
            Service.TraceMethod(method, startTrace, eventPayload);
        }

        public void StopCurrentInteraction(IDictionary<string, object> eventPayload = null)
        {
            Service.StopCurrentInteraction(eventPayload);
        }

        public void RecordInteractionEvent(string actionName, IDictionary<string, object> eventPayload = null)
        {
            Service.RecordInteractionEvent(actionName, eventPayload);
        }
    }
}
