namespace SelneTia.CyleBex.Integration.NewRelic
{
    using System.Collections.Generic;

    public interface INewRelicNetworkMonitoring
    {
        // used for error requests
        void NoticeNetworkFailure(string url, string httpMethod, object timer, long statusCode, string message);
        
        // used on get/post/delete/put requests that should be 200 status code
        void NoticeNetworkRequest(string url, string httpMethod, object timer, int statusCode, int bytesSent, int bytesReceived,
            Dictionary<string, object> headers, Dictionary<string, object> parameters, byte[] data);
    }
}
