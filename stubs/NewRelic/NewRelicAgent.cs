// Stands in for the New Relic Unity agent: the agent object and its static calls, keeping what it is given and sending nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Monitoring is not rebuilt: settings, attributes, events and metrics are kept here and no report
/// leaves the device.
/// </summary>
public class NewRelicAgent : MonoBehaviour
{
    public enum AgentLogLevel
    {
        AGENT_LOG_LEVEL_NONE,
        VERBOSE
    }

    public enum MetricUnit
    {
    }

    public enum NRTraceType
    {
    }

    public enum NetworkFailureCode
    {
        BadURL,
        NetworkConnectionLost,
        BadServerResponse
    }

    public AgentLogLevel logLevel;
    public bool crashReporting;
    public string applicationVersion;
    public string androidApplicationToken;
    public string iOSApplicationToken;
    public string applicationBuild;
    public bool analyticsEvents;
    public bool usingSSL;
    public bool httpResponseBodyCapture;

    private static readonly Dictionary<string, object> _attributes = new Dictionary<string, object>();
    private static readonly List<KeyValuePair<string, Dictionary<string, object>>> _events = new List<KeyValuePair<string, Dictionary<string, object>>>();
    private static readonly Dictionary<string, double> _metrics = new Dictionary<string, double>();
    private static readonly HashSet<string> _interactions = new HashSet<string>();
    private static int _features;
    private static bool _crashReportingEnabled;
    private static string _version;
    private static string _build;
    private static uint _maxEventPoolSize = 1000; // until the program sets its own
    private static uint _maxEventBufferTime;

    /// <summary>
    /// With no agent there is nothing to crash into a report; the call does nothing.
    /// </summary>
    public static void CrashNow(string message)
    {
    }

    public static void EnableFeatures(int features)
    {
        _features |= features;
    }

    public static void DisableFeatures(int features)
    {
        _features &= ~features;
    }

    public static void EnableCrashReporting(bool enabled)
    {
        _crashReportingEnabled = enabled;
    }

    public static void SetApplicationVersion(string version)
    {
        _version = version;
    }

    public static void SetApplicationBuild(string buildNumber)
    {
        _build = buildNumber;
    }

    /// <summary>
    /// No session is open without an agent.
    /// </summary>
    public static string CurrentSessionId()
    {
        return null;
    }

    public static string StartInteractionWithName(string name)
    {
        var identifier = name + "#" + Guid.NewGuid().ToString("N");
        _interactions.Add(identifier);
        return identifier;
    }

    /// <summary>
    /// Null stops every running interaction.
    /// </summary>
    public static void StopCurrentInteraction(string interactionIdentifier)
    {
        if (interactionIdentifier == null)
        {
            _interactions.Clear();
            return;
        }
        _interactions.Remove(interactionIdentifier);
    }

    public static void StartTracingMethod(string methodName, string className, Timer timer, NRTraceType category)
    {
    }

    public static void EndTracingMethodWithTimer(Timer timer)
    {
        if (timer != null)
        {
            timer.Stop();
        }
    }

    public static void RecordMetricWithName(string name, string category)
    {
        RecordMetricWithName(name, category, 1.0);
    }

    public static void RecordMetricWithName(string name, string category, double value)
    {
        _metrics[category + "/" + name] = value;
    }

    public static void RecordMetricWithName(string name, string category, double value, MetricUnit valueUnits)
    {
        RecordMetricWithName(name, category, value);
    }

    public static void RecordMetricWithName(string name, string category, double value, MetricUnit valueUnits, MetricUnit countUnits)
    {
        RecordMetricWithName(name, category, value);
    }

    /// <summary>
    /// A network report would be sent at once; with no agent it ends the timing and is dropped.
    /// </summary>
    public static void NoticeNetworkRequest(string url, string httpMethod, Timer timer, Dictionary<string, object> headers, int httpStatusCode, int bytesSent, int bytesReceived, byte[] responseData, Dictionary<string, object> parameters)
    {
        EndTracingMethodWithTimer(timer);
    }

    public static void NoticeNetworkFailure(string url, string httpMethod, Timer timer, NetworkFailureCode failureCode, string message)
    {
        EndTracingMethodWithTimer(timer);
    }

    /// <summary>
    /// Events wait in the pool as for a later upload; past the pool size the oldest goes.
    /// </summary>
    public static bool RecordEvent(string name, Dictionary<string, object> attributes)
    {
        _events.Add(new KeyValuePair<string, Dictionary<string, object>>(name, attributes));
        while (_events.Count > _maxEventPoolSize)
        {
            _events.RemoveAt(0);
        }
        return true;
    }

    public static void SetMaxEventPoolSize(uint size)
    {
        _maxEventPoolSize = size;
    }

    public static void SetMaxEventBufferTime(uint seconds)
    {
        _maxEventBufferTime = seconds;
    }

    public static bool SetAttribute(string name, string value)
    {
        _attributes[name] = value;
        return true;
    }

    public static bool SetAttribute(string name, double value)
    {
        _attributes[name] = value;
        return true;
    }

    public static bool IncrementAttribute(string name)
    {
        return IncrementAttribute(name, 1.0);
    }

    /// <summary>
    /// A missing or text attribute starts again from the amount.
    /// </summary>
    public static bool IncrementAttribute(string name, double amount)
    {
        object current;
        _attributes[name] = _attributes.TryGetValue(name, out current) && current is double ? (double) current + amount : amount;
        return true;
    }

    public static bool RemoveAttribute(string name)
    {
        return _attributes.Remove(name);
    }

    public static bool RemoveAllAttributes()
    {
        _attributes.Clear();
        return true;
    }
}
