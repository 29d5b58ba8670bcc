namespace SelneTia.CyleBex.Integration.NewRelic
{
    using System.Collections.Generic;
    using SelneTia.CyleBex.Infrastructure.NewRelic;

    public interface INewRelicInteractions
    {
        // Interactions in New Relic SDK are used to measure user interaction e.g. button tap, etc
        // This flag control if interaction can record events, if it's false, it won't track
        // Use it to combine multiple methods into a single one, e.g. Requests (HTTP GET, POST, PUT) for shop save flow
        // Stop interaction requests should have additional flag to be honored by the plugin based on flow status (successful or failed)
        bool AreInteractionsEnabled { get; set; }

        // Start recording specified interaction
        void StartInteraction(string interactionName, NewRelicMethodInfo method = null, IDictionary<string, object> eventPayload = null);
        
        // Start recording specified trace/method
        void TraceMethod(NewRelicMethodInfo method, bool startTrace = true, IDictionary<string, object> eventPayload = null);
        
        // Stop recording all interaction
        void StopCurrentInteraction(IDictionary<string, object> eventPayload = null);

        // Records a button click event. Provide a dictionary of any custom parameters as the eventPayload.
        void RecordInteractionEvent(string actionName, IDictionary<string, object> eventPayload = null);
    }

}
