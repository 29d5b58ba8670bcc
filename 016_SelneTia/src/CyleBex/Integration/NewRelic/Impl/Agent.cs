/*
 * Implements INewRelicAgent on top of the NewRelicAgent component. The configuration properties
 * read and write fields on the one component instance fetched at construction. The operations call
 * NewRelicAgent's static members and never use that instance. Integer parameters are cast to the
 * agent's enums, and object tracking arguments are cast to Timer at this boundary. Flush only
 * raises OnFlush. ExtractStackTrace falls back to the .NET stack trace when Unity's is empty.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Integration.NewRelic;

namespace SelneTia.CyleBex.Integration.NewRelic.Impl
{
  internal class Agent : INewRelicAgent
  {
      /// <summary>
      /// Only the configuration properties below go through this reference. The static calls work
      /// without it.
      /// </summary>
      private NewRelicAgent _NewRelicApi;
      private readonly Dictionary<string, object> _eventsLoggedInCurrentFrame = new Dictionary<string, object>();
      private static int _eventIdPerFrame;

      public Agent()
      {
          // The component is fetched once, when the Agent is constructed, and every later property
          // access uses this same reference.
          _NewRelicApi = Infrastructure.CoreTechSingleton.GetMonoBehaviourSingletonObject<NewRelicAgent>(true);
      }

    public int logLevel
    {
      get
      {
        // The int is cast straight to and from the agent's enum, so its numbers must match the
        // enum's values. An undefined number is cast without error, because C# enum casts do not
        // check the value.
        return (int) this._NewRelicApi.logLevel;
      }
      set
      {
        this._NewRelicApi.logLevel = (NewRelicAgent.AgentLogLevel) value;
      }
    }

    public bool crashReporting
    {
      get
      {
        return this._NewRelicApi.crashReporting;
      }
      set
      {
        this._NewRelicApi.crashReporting = value;
      }
    }

    public string applicationVersion
    {
      get
      {
        return this._NewRelicApi.applicationVersion;
      }
      set
      {
        this._NewRelicApi.applicationVersion = value;
      }
    }

    public string androidApplicationToken
    {
      get
      {
        return this._NewRelicApi.androidApplicationToken;
      }
      set
      {
        this._NewRelicApi.androidApplicationToken = value;
      }
    }

    public bool analyticsEvents
    {
      get
      {
        return this._NewRelicApi.analyticsEvents;
      }
      set
      {
        this._NewRelicApi.analyticsEvents = value;
      }
    }

    public string iOSApplicationToken
    {
      get
      {
        return this._NewRelicApi.iOSApplicationToken;
      }
      set
      {
        this._NewRelicApi.iOSApplicationToken = value;
      }
    }

    public string applicationBuild
    {
      get
      {
        return this._NewRelicApi.applicationBuild;
      }
      set
      {
        this._NewRelicApi.applicationBuild = value;
      }
    }

    public bool usingSSL
    {
      get
      {
        return this._NewRelicApi.usingSSL;
      }
      set
      {
        this._NewRelicApi.usingSSL = value;
      }
    }

    public bool httpResponseBodyCapture
    {
      get
      {
        return this._NewRelicApi.httpResponseBodyCapture;
      }
      set
      {
        this._NewRelicApi.httpResponseBodyCapture = value;
      }
    }

    public event Action OnFlush;

    public void CrashNow(string message)
    {
      // A static call, so it goes to NewRelicAgent directly and does not involve _NewRelicApi.
      NewRelicAgent.CrashNow(message);
    }

    public void EnableFeatures(int features)
    {
      NewRelicAgent.EnableFeatures(features);
    }

    public void DisableFeatures(int features)
    {
      NewRelicAgent.DisableFeatures(features);
    }

    public void EnableCrashReporting(bool enabled)
    {
      NewRelicAgent.EnableCrashReporting(enabled);
    }

    public void SetApplicationVersion(string version)
    {
      NewRelicAgent.SetApplicationVersion(version);
    }

    public void SetApplicationBuild(string buildNumber)
    {
      NewRelicAgent.SetApplicationBuild(buildNumber);
    }

    public string CurrentSessionId()
    {
      return NewRelicAgent.CurrentSessionId();
    }

    public string StartInteractionWithName(string name)
    {
      return NewRelicAgent.StartInteractionWithName(name);
    }

    public void StopCurrentInteraction(string interactionIdentifier)
    {
      NewRelicAgent.StopCurrentInteraction(interactionIdentifier);
    }

    public void StartTracingMethod(string methodName, string className, object trackingObject, int category)
    {
      // Any tracking object that is not a Timer becomes null through "as" and is passed on as
      // null. The NRTimer from NewRelicAgentSingleton.CreateTimer derives from Timer, so it passes
      // through intact, while a TimerStub would arrive as null. The category is cast to the
      // trace-type enum without a range check.
      NewRelicAgent.StartTracingMethod(methodName, className, trackingObject as Timer, (NewRelicAgent.NRTraceType) category);
    }

    public void EndTracingMethodWithTimer(object trackingObject)
    {
      // Uses the same "as Timer" conversion as StartTracingMethod, so a timer passed here must be
      // one that cast accepts.
      NewRelicAgent.EndTracingMethodWithTimer(trackingObject as Timer);
    }

    public void RecordMetricWithName(string name, string category)
    {
      NewRelicAgent.RecordMetricWithName(name, category);
    }

    public void RecordMetricWithName(string name, string category, double value)
    {
      NewRelicAgent.RecordMetricWithName(name, category, value);
    }

    public void RecordMetricWithName(string name, string category, double value, int valueUnits)
    {
      // valueUnits is cast to the agent's metric unit enum. The int must therefore match one of
      // that enum's values.
      NewRelicAgent.RecordMetricWithName(name, category, value, (NewRelicAgent.MetricUnit) valueUnits);
    }

    public void RecordMetricWithName(
      string name,
      string category,
      double value,
      int valueUnits,
      int countUnits)
    {
      // Both unit arguments are cast to the same metric unit enum, one for the value and one for
      // the count.
      NewRelicAgent.RecordMetricWithName(name, category, value, (NewRelicAgent.MetricUnit) valueUnits, (NewRelicAgent.MetricUnit) countUnits);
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
      // trackingObject goes through the same "as Timer" conversion as the tracing calls, so any
      // other type arrives as null.
      NewRelicAgent.NoticeNetworkRequest(URL, httpMethod, trackingObject as Timer, headers, httpStatusCode, bytesSent, bytesReceived, responseData, parameters);
    }

    public void NoticeNetworkFailure(string url, string httpMethod, object trackingObject, int failureCode, string message)
    {
      // failureCode is cast to the agent's network failure enum without a range check.
      NewRelicAgent.NoticeNetworkFailure(url, httpMethod, trackingObject as Timer, (NewRelicAgent.NetworkFailureCode) failureCode, message);
    }

    public bool RecordEvent(string name, Dictionary<string, object> attributes)
    {
        // Returns the agent's own result, unlike AgentStub, which reports true for every event.
        return NewRelicAgent.RecordEvent(name, attributes);
    }

    public void SetMaxEventPoolSize(uint size)
    {
      NewRelicAgent.SetMaxEventPoolSize(size);
    }

    public void SetMaxEventBufferTime(uint seconds)
    {
      NewRelicAgent.SetMaxEventBufferTime(seconds);
    }

    public bool SetAttribute(string name, string value)
    {
      return NewRelicAgent.SetAttribute(name, value);
    }

    public bool SetAttribute(string name, double value)
    {
      return NewRelicAgent.SetAttribute(name, value);
    }

    public bool IncrementAttribute(string name)
    {
      return NewRelicAgent.IncrementAttribute(name);
    }

    public bool IncrementAttribute(string name, double amount)
    {
      return NewRelicAgent.IncrementAttribute(name, amount);
    }

    public bool RemoveAttribute(string name)
    {
      return NewRelicAgent.RemoveAttribute(name);
    }

    public bool RemoveAllAttributes()
    {
      return NewRelicAgent.RemoveAllAttributes();
    }

    public void Flush()
    {
      // Only raises OnFlush. The NewRelic agent itself is not called. The handler list is copied
      // to a local before the null check.
      Action onFlush = this.OnFlush;
      if (onFlush == null)
        return;
      onFlush();
    }

    public string ExtractStackTrace()
    {
      string predicate = UnityEngine.StackTraceUtility.ExtractStackTrace();
      // Unity's trace is used when it has text. When it is null or empty, a
      // System.Diagnostics.StackTrace is built here instead, and that trace includes this method's
      // own frame.
      return !string.IsNullOrEmpty(predicate) ? predicate : new System.Diagnostics.StackTrace().ToString();
    }
  }
}
