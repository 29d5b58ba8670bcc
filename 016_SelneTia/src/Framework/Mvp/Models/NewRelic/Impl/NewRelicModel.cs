/*
 * Wraps the New Relic service from the core context: starts it with the app version and product
 * name, opens interactions, traces named steps and records events and exceptions. The
 * promise-based StartInteraction stores the interaction so method traces carry its name, and ties
 * completion and failure tracing to the promise.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.NewRelic;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.NewRelic.Impl
{
    public class NewRelicModel : Model, INewRelicModel
    {
        private NewRelicInteraction _currentInteraction;
        private string NewRelicMessageKey = "message";

        public void Startup(string newRelicToken)
        {
            CoreTechContext.NewRelic.Initialize(newRelicToken, UnityEngine.Application.version, UnityEngine.Application.productName, true);
        }

        public void StartInteraction(NewRelicInteraction interactionName)
        {
            // Does not update _currentInteraction, so the method info carries whichever
            // interaction the promise overload last stored.
            CoreTechContext.NewRelic.StartInteraction(interactionName.ToString(), GetNewRelicMethod(NewRelicMethod.Started), new Dictionary<string, object>());
        }

        public void StartInteraction(NewRelicInteraction interactionName, IPromise promise)
        {
            _currentInteraction = interactionName;
            CoreTechContext.NewRelic.StartInteraction(interactionName.ToString(), GetNewRelicMethod(NewRelicMethod.Started), new Dictionary<string, object>());
            // Success traces Completed and stops the interaction; failure traces Failed with the
            // error message and does not stop it.
            promise.Then(CompleteInteraction).Fail(FailInteraction);
        }

        private void FailInteraction(System.Exception exception)
        {
            Dictionary<string, object> errorDictionary = new Dictionary<string, object> {{"error", exception.Message}};
            CoreTechContext.NewRelic.TraceMethod(GetNewRelicMethod(NewRelicMethod.Failed), true, errorDictionary);
        }

        public void CompleteInteraction()
        {
            TraceMethod(NewRelicMethod.Completed);
            CoreTechContext.NewRelic.StopCurrentInteraction(null);
        }

        public void TraceMethod(NewRelicMethod method)
        {
            CoreTechContext.NewRelic.TraceMethod(GetNewRelicMethod(method), true, null);
        }
        
        public void ReportException(string message, string trace)
        {
            CoreTechContext.NewRelic.RecordExceptionEvent(message, trace, null, null);
        }

        public void LogEvent(NewRelicEvent eventType, string message)
        {
            Dictionary<string, object> attributes =
                new Dictionary<string, object> {{NewRelicMessageKey, !string.IsNullOrEmpty(message) ? message : "NoMessage"}};
            CoreTechContext.NewRelic.RecordEvent(eventType.ToString(), attributes);
        }

        private NewRelicMethodInfo GetNewRelicMethod(NewRelicMethod method)
        {
            // Every trace carries the stored interaction name, which is the enum's default until
            // the promise overload first runs.
            return new NewRelicMethodInfo(method.ToString(), _currentInteraction.ToString(), 6);
        }
    }
}
