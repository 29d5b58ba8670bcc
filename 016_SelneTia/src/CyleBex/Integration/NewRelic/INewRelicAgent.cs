namespace SelneTia.CyleBex.Integration.NewRelic
{
    using System;
    using System.Collections.Generic;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.Infrastructure.Networking.WebClient;
    using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;
    using UnityEngine.Networking;

    /// <summary>
    /// Wrapper over the crash and performance reporting agent; the properties mirror its native
    /// settings.
    /// </summary>
    public interface INewRelicAgent
    {
        // Can be set to change level of logging. Possible values 0 - no, 1 - info, 2 - warnings, 3+ - debug logging
        int logLevel { get; set; }

        // Checks if crash reporting is disabled
        bool crashReporting { get; set; }

        // Checks if application version is set
        string applicationVersion { get; set; }

        // Checks if Android application token is set
        string androidApplicationToken { get; set; }

        // Checks if sending events is disabled
        bool analyticsEvents { get; set; }

        // Checks if iOS application token is set
        string iOSApplicationToken { get; set; }

        // Checks if build number is set
        string applicationBuild { get; set; }

        // Indicates if agent is using SSL to send data or no
        bool usingSSL { get; set; }

        /// <summary>
        /// When true, response bodies are attached to the network request records.
        /// </summary>
        bool httpResponseBodyCapture { get; set; }

        // Triggers crash in application
        void CrashNow(string message);

        // Allows to enable agent features, multiple options can be combined via " | " delimiter
        void EnableFeatures(int features);

        // Allows to disable agent features, multiple options can be combined via " | " delimiter
        void DisableFeatures(int features);

        // Sets whether unhandled exceptions will be reported, by default unhandled exceptions are reported
        void EnableCrashReporting(bool enabled);

        // Sets agent's application version
        void SetApplicationVersion(string version);

        // Sets agent's application build number
        void SetApplicationBuild(string buildNumber);

        // Returns agent's current session ID
        string CurrentSessionId();

        // Starts tracing with specified name, use it to create start and end points to the traced interaction - StopCurrentInteraction should be called somewhere in the code
        string StartInteractionWithName(string name);

        // Stops current trace with specified name, by passing nil in interactionIdentifier it will stop all running interactions there's only one, use string returned from StartInteractionWithName
        void StopCurrentInteraction(string interactionIdentifier);

        // Starts measuring method, pass tracking object e.g. WWWRequest to keep reference of it and pass it to EndTracingMethodWithTimer to stop it
        void StartTracingMethod(string methodName, string className, object trackingObject, int category);

        // Stops measuring method
        void EndTracingMethodWithTimer(object trackingObject);

        // Records custom metric
        void RecordMetricWithName(string name, string category);

        // Records custom metric
        void RecordMetricWithName(string name, string category, double value);

        // Records custom metric
        void RecordMetricWithName(string name, string category, double value, int valueUnits);

        // Records custom metric
        void RecordMetricWithName(string name, string category, double value, int valueUnits, int countUnits);

        // Records network request information
        void NoticeNetworkRequest(string URL, string httpMethod, object trackingObject, Dictionary<string, object> headers,
            int httpStatusCode, int bytesSent, int bytesReceived, byte[] responseData, Dictionary<string, object> parameters);

        // Records failure ion network request
        void NoticeNetworkFailure(string url, string httpMethod, object trackingObject, int failureCode, string message);

        // Records custom event
        bool RecordEvent(string name, Dictionary<string, object> attributes);

        // Sets maximum count of events in batch, by default it's 1000
        void SetMaxEventPoolSize(uint size);

        // Sets maximum interval for batch send, by default it's 60 seconds
        void SetMaxEventBufferTime(uint seconds);

        // Sets attribute, as key-value storage, attribute can be string
        bool SetAttribute(string name, string value);

        // Sets attribute, as key-value storage, attribute can be number
        bool SetAttribute(string name, double value);

        // Increments attribute
        bool IncrementAttribute(string name);

        // Increments attribute by specified amount
        bool IncrementAttribute(string name, double amount);

        // Removes attribute
        bool RemoveAttribute(string name);

        // Removes all attribute
        bool RemoveAllAttributes();

        // Used by library internally to generate and set meta attributes for error reporing.
        string ExtractStackTrace();
        
        /// <summary>
        /// Sends events held in the buffer straight away instead of waiting for the next batch.
        /// </summary>
        void Flush();

        /// <summary>
        /// Raised after Flush has run.
        /// </summary>
        event Action OnFlush; 
    }

    /// <summary>
    /// Handle for a running measurement, ended with Stop.
    /// </summary>
    public interface ITimer
    {
        void Stop();
    }

}
