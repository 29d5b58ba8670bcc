/*
 * Sends each logging call to the NewRelic service while its own enabled flag is set, then always
 * passes the same call to the base logger, which writes a local warning line. The flag starts true
 * and changes only through SetLoggingEnabled. Exception events go to NewRelic whatever the flag.
 * The two disable methods call this class's own overrides, so their inner calls reach NewRelic and
 * are also logged locally, besides the base's termination line.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure.NewRelic;
using SelneTia.CyleBex.Integration.NewRelic;
using SelneTia.Framework.Mvp;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.CashmanEventLogger
{
    internal class CashmanActiveEventLogger : CashmanBaseEventLogger
    {
        /// <summary>
        /// Stored as given in the constructor and used by every forwarding method.
        /// </summary>
        protected readonly INewRelicService NewRelicServiceComponent;

        public CashmanActiveEventLogger(INewRelicService newRelicServiceComponent) {
            NewRelicServiceComponent = newRelicServiceComponent;
        }

        /// <summary>
        /// Logging to NewRelic is on until SetLoggingEnabled(false) is called; the base version of
        /// SetLoggingEnabled does nothing.
        /// </summary>
        private bool _isLoggingEnabled = true;

        public override void SetLoggingEnabled(bool enabled) {
            _isLoggingEnabled = enabled;
        }

        public override void RecordEvent(Enum eventType, IDictionary<string, object> eventPayload = null) {
            if (_isLoggingEnabled) {
                NewRelicServiceComponent.RecordEvent(eventType.ToString(), eventPayload);
            }

            base.RecordEvent(eventType, eventPayload);
        }

        public override void StartInteraction(Enum interactionName, MethodInfoLog method,
            IDictionary<string, object> eventPayload = null) {
            if (_isLoggingEnabled) {
                // A null method becomes a null NewRelic method info, and a null payload is
                // replaced by an empty dictionary. The replaced payload also reaches the base,
                // which then prints "EMPTY PAYLOAD" rather than "NO PAYLOAD".
                NewRelicMethodInfo methodInfo = method == null ? null : method.ToNewRelicMethodInfo();

                eventPayload = eventPayload ?? new Dictionary<string, object>();

                NewRelicServiceComponent.StartInteraction(interactionName.ToString(), methodInfo, eventPayload);
            }

            base.StartInteraction(interactionName, method, eventPayload);
        }

        public override void TraceMethod(MethodInfoLog method, bool startTrace = true,
            IDictionary<string, object> eventPayload = null) {
            if (_isLoggingEnabled) {
                // Precondition: method must not be null while logging is enabled, since it is
                // converted without a check.
                NewRelicMethodInfo methodInfo = method.ToNewRelicMethodInfo();

                NewRelicServiceComponent.TraceMethod(methodInfo, startTrace, eventPayload);
            }

            base.TraceMethod(method, startTrace, eventPayload);
        }

        public override void StopCurrentInteraction(IDictionary<string, object> eventPayload = null) {
            if (_isLoggingEnabled) {
                NewRelicServiceComponent.StopCurrentInteraction(eventPayload);
            }

            base.StopCurrentInteraction(eventPayload);
        }

        public override void RecordInteractionEvent(Enum eventType, IDictionary<string, object> eventPayload = null) {
            if (_isLoggingEnabled) {
                NewRelicServiceComponent.RecordInteractionEvent(eventType.ToString(), eventPayload);
            }

            base.RecordInteractionEvent(eventType, eventPayload);
        }

        public override void RecordInteractionEvent(string name, IDictionary<string, object> eventPayload = null) {
            if (_isLoggingEnabled) {
                NewRelicServiceComponent.RecordInteractionEvent(name, eventPayload);
            }

            base.RecordInteractionEvent(name, eventPayload);
        }

        /// <summary>
        /// The message is "EventName - exception message", or just the event name when exception is
        /// null; the stack trace is taken at this call site through Unity's StackTraceUtility, not
        /// from the exception.
        /// </summary>
        public override void RecordExceptionEvent(Enum eventType, Exception exception) {
            NewRelicServiceComponent.RecordExceptionEvent(
                exception != null ? eventType.ToString() + " - " + exception.Message : eventType.ToString(),
                StackTraceUtility.ExtractStackTrace());

            base.RecordExceptionEvent(eventType, exception);
        }

        /// <summary>
        /// Records the interaction event and stops the current interaction through the overrides
        /// above, so each step is sent to NewRelic and logged locally before the base logs
        /// termination.
        /// </summary>
        public override void DisableLoggerEvent(Enum eventType, IDictionary<string, object> eventPayload = null) {
            if (_isLoggingEnabled) {
                RecordInteractionEvent(eventType, eventPayload);
                StopCurrentInteraction();
            }

            base.DisableLoggerEvent(eventType, eventPayload);
        }

        public override void DisableLoggerWithInteraction(Enum interactionType, MethodInfoLog methodInfo,
            IDictionary<string, object> eventPayload = null) {
            if (_isLoggingEnabled) {
                // Starts and at once stops an interaction, marking it in NewRelic as a single
                // point.
                StartInteraction(interactionType, methodInfo, eventPayload);
                StopCurrentInteraction();
            }

            base.DisableLoggerWithInteraction(interactionType, methodInfo, eventPayload);
        }
    }
}
