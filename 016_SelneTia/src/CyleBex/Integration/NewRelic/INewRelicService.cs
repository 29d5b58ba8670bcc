using System.Collections.Generic;

namespace SelneTia.CyleBex.Integration.NewRelic
{
    /// <summary>
    /// Crash and network reporting; the Record and Notice calls rely on Initialize having run
    /// first, see IsInitialised.
    /// </summary>
    public interface INewRelicService : INewRelicEvents, INewRelicInteractions
    {
        NewRelicAgent Agent { get; }
        bool IsInitialised { get; }

        new void RecordExceptionEvent(string condition, string trace, string contextLog = null, string channel = null);
        new void RecordFacebookEvent(string name, string result, string error);
        /// <summary>
        /// appName is optional and may be left null.
        /// </summary>
        void Initialize(string appToken, string version, string appName = null, bool httpResponseBodyCapture = false);

        /// <summary>
        /// Starts the agent with the token at that log level; events recorded earlier wait for it.
        /// </summary>
        void Startup(string appToken, NewRelicAgent.AgentLogLevel logLevel);

        /// <summary>
        /// Hands the events recorded since the last flush to the agent.
        /// </summary>
        void Flush();
        /// <summary>
        /// statusCode is a long here but an int in NoticeNetworkRequest.
        /// </summary>
        void NoticeNetworkFailure(string url, string httpMethod, Timer timer, long statusCode, string message);
        void NoticeNetworkRequest(string url,
                                  string httpMethod,
                                  Timer timer,
                                  int statusCode,
                                  int bytesSent,
                                  int bytesReceived,
                                  Dictionary<string, object> headers,
                                  Dictionary<string, object> parameters,
                                  byte[] data);
    }
}
