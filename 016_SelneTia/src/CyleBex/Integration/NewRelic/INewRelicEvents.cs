namespace SelneTia.CyleBex.Integration.NewRelic
{
    using System.Collections.Generic;
    using SelneTia.CyleBex.Infrastructure.Networking.WebClient;
    using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

    public interface INewRelicEvents
    {
        // Record a NewRelic custom event. Provide a dictionary of any custom parameters as the eventPayload.
        void RecordEvent(string name, IDictionary<string, object> eventPayload = null);
        
        // Record an exception event
        void RecordExceptionEvent(string condition, string trace, string contextLog = null, string channel = null);
        
        // Record a facebook event
        void RecordFacebookEvent(string name, string result, string error);

        // Record Successful requests
        void RecordSuccessfulRequest(HttpRequest request, HttpResponse response);
        
        // Record Failed requests
        void RecordFailedRequest(HttpRequest request, HttpResponse response, string errorMessage = null);
    }

}
