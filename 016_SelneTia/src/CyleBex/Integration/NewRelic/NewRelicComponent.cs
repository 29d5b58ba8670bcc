/*
 * Unity component that exposes the New Relic service to scenes and forwards each call to a
 * NewRelicService. The service is created on first use of Service, from the singleton agent
 * behaviour and a singleton data router. Awake reads Service, so the service exists as soon as the
 * component wakes. Initialize also hooks Unity's log stream, so error and exception logs become
 * exception events.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.NewRelic.Impl;
using SelneTia.CyleBex.Integration.Routing.Impl;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.NewRelic
{
    public partial class NewRelicComponent : MonoBehaviour, INewRelicService
    {
        private INewRelicService _service;
        /// <summary>
        /// Built once and cached in _service. The instance itself is obtained through
        /// CoreTechSingleton rather than constructed per component.
        /// </summary>
        public INewRelicService Service
        {
            get { return _service ?? (_service = CoreTechSingleton.GetOrAddSingletonObject(() => new NewRelicService(
                    CoreTechSingleton.GetMonoBehaviourSingletonObject<NewRelicAgent>(true),
                    CoreTechSingleton.GetOrAddSingletonObject(() => new DataRouterService())
                    ))); }
        }

        private void Awake()
        {
            // Passing Service as the log context makes the lazy getter build the service here.
            Log.Info(Service, "Initializing NewRelic service");
        }

        #region INewRelicService implementation

        public NewRelicAgent Agent { get { return Service.Agent; } }
        public bool IsInitialised { get { return Service.IsInitialised; } }

        public void RecordExceptionEvent(string condition, string trace, string contextLog = null, string channel = null)
        {
            Service.RecordExceptionEvent(condition, trace, contextLog, channel);
        }

        public void RecordFacebookEvent(string eventName, string result, string error)
        {
            Service.RecordFacebookEvent(eventName, result, error);
        }

        public void Initialize(string appToken, string version, string appName = null, bool httpResponseBodyCapture = false)
        {
            // Once the service reports itself initialised, later calls return here before setup or
            // the log hook run again.
            if (IsInitialised) return;

            if (string.IsNullOrEmpty(appName))
            {
                Log.Info(this, "Application name for New Relic events is not set. Consider setting for better filtering");
            }

            Service.Initialize(appToken, version, appName, httpResponseBodyCapture);
            var newRelicService = Service as NewRelicService;
            // The log hook is added only when the service is the concrete NewRelicService.
            if (newRelicService != null)
            {
                Application.logMessageReceived += (condition, trace, type) =>
                    { 
                        // Error and Exception messages become exception events, with Unity's
                        // message as the condition and its stack trace as the trace. Warnings,
                        // asserts and plain logs are dropped.
                        switch (type)
                        {
                            case LogType.Error:
                            case LogType.Exception:
                                RecordExceptionEvent(condition, trace);
                                break;
                        }
                    };
            }
        }

        public void NoticeNetworkFailure(string url, string httpMethod, Timer timer, long statusCode, string message)
        {
            Service.NoticeNetworkFailure(url, httpMethod, timer, statusCode, message);
        }

        public void NoticeNetworkRequest(string url, string httpMethod, Timer timer, int statusCode, int bytesSent, int bytesReceived, Dictionary<string, object> headers, Dictionary<string, object> parameters, byte[] data)
        {
            Service.NoticeNetworkRequest(url, httpMethod, timer, statusCode, bytesSent, bytesReceived, headers, parameters, data);
        }

        #endregion
    }
}
