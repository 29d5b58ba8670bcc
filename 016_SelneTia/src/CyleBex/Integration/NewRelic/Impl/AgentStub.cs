/*
 * Stands in for the NewRelic agent and reports nothing anywhere. Its properties are
 * auto-properties that only keep what callers assign. Void operations do nothing, bool operations
 * return true, and string operations return an empty string. Flush still raises OnFlush, as Agent
 * does, so flush subscribers behave the same with either implementation.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.CyleBex.Integration.NewRelic.Impl
{
  internal class AgentStub : INewRelicAgent
  {
    /// <summary>
    /// Each of these values lives only in this object and reads back as last written. The defaults
    /// are 0, false or null.
    /// </summary>
    public int logLevel { get; set; }

    public bool crashReporting { get; set; }

    public string applicationVersion { get; set; }

    public string androidApplicationToken { get; set; }

    public bool analyticsEvents { get; set; }

    public string iOSApplicationToken { get; set; }

    public string applicationBuild { get; set; }

    public bool usingSSL { get; set; }

    public bool httpResponseBodyCapture { get; set; }

    public event Action OnFlush;

    public void CrashNow(string message)
    {
    }

    public void EnableFeatures(int features)
    {
    }

    public void DisableFeatures(int features)
    {
    }

    public void EnableCrashReporting(bool enabled)
    {
    }

    public void SetApplicationVersion(string version)
    {
    }

    public void SetApplicationBuild(string buildNumber)
    {
    }

    /// <summary>
    /// Returns an empty string instead of a session id, so callers should not rely on it being
    /// unique.
    /// </summary>
    public string CurrentSessionId()
    {
      return string.Empty;
    }

    /// <summary>
    /// The empty identifier returned here means nothing to StopCurrentInteraction, which ignores
    /// its argument anyway.
    /// </summary>
    public string StartInteractionWithName(string name)
    {
      return string.Empty;
    }

    public void StopCurrentInteraction(string interactionIdentifier)
    {
    }

    public void StartTracingMethod(string methodName, string className, object trackingObject, int category)
    {
    }

    public void EndTracingMethodWithTimer(object trackingObject)
    {
    }

    public void RecordMetricWithName(string name, string category)
    {
    }

    public void RecordMetricWithName(string name, string category, double value)
    {
    }

    public void RecordMetricWithName(string name, string category, double value, int valueUnits)
    {
    }

    public void RecordMetricWithName(
      string name,
      string category,
      double value,
      int valueUnits,
      int countUnits)
    {
    }

    public void NoticeNetworkRequest(
      string URL,
      string httpMethod,
      object trackingObject,
      Dictionary<string, object> headers,
      int httpStatusCode,
      int bytesSent,
      int bytesReceived,
      byte[] responseData,
      Dictionary<string, object> parameters)
    {
    }

    public void NoticeNetworkFailure(
      string url,
      string httpMethod,
      object trackingObject,
      int failureCode,
      string message)
    {
    }

    public bool RecordEvent(string name, Dictionary<string, object> attributes)
    {
      // Reports success although nothing is recorded, so callers checking the result take the same
      // path as with a working agent.
      return true;
    }

    public void SetMaxEventPoolSize(uint size)
    {
    }

    public void SetMaxEventBufferTime(uint seconds)
    {
    }

    /// <summary>
    /// Every attribute operation below returns true without storing anything. Values set here
    /// cannot be read back.
    /// </summary>
    public bool SetAttribute(string name, string value)
    {
      return true;
    }

    public bool SetAttribute(string name, double value)
    {
      return true;
    }

    public bool IncrementAttribute(string name)
    {
      return true;
    }

    public bool IncrementAttribute(string name, double amount)
    {
      return true;
    }

    public bool RemoveAttribute(string name)
    {
      return true;
    }

    public bool RemoveAllAttributes()
    {
      return true;
    }

    /// <summary>
    /// Raises OnFlush the same way Agent.Flush does: the handler list is copied to a local, and the
    /// call is skipped when the list is empty.
    /// </summary>
    public void Flush()
    {
      Action onFlush = this.OnFlush;
      if (onFlush == null)
        return;
      onFlush();
    }

    /// <summary>
    /// Always returns an empty string, unlike Agent, which falls back to a .NET stack trace when
    /// Unity's is empty.
    /// </summary>
    public string ExtractStackTrace()
    {
      return string.Empty;
    }
  }
}
