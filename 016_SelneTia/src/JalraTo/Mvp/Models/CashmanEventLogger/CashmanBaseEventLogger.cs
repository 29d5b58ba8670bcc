/*
 * Writes each logger call as one warning line through Log.Warn, in the form "[EventLogger] : Name
 * > part > part". Payloads are flattened to text by PayloadToString, and method infos are printed
 * through their NewRelic form. Reset and SetLoggingEnabled do nothing here. Subclasses override
 * the record methods and call back into these so every call is logged locally as well. Initialize
 * stores a model locator and context that are exposed only to subclasses.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SelneTia.CyleBex.Context;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.CashmanEventLogger
{
    internal class CashmanBaseEventLogger : IEventLoggerConcrete
    {
        #region Implementation of IEventLogger

        protected IModelLocator Locator {
            get { return _modelLocator; }
        }

        protected ICoreTechContext CoreTechContext {
            get { return _coreTechContext; }
        }

        private bool _isLoggingEnabled;

        /// <summary>
        /// Bound to LogInfo in the constructor; every method logs through it.
        /// </summary>
        private LogInfoDelegate LogInfoHandler;
        private IModelLocator _modelLocator;
        private ICoreTechContext _coreTechContext;

        public CashmanBaseEventLogger() {
            LogInfoHandler = LogInfo;
        }


        /// <summary>
        /// Nothing in this class reads these values; subclasses reach them through Locator and
        /// CoreTechContext.
        /// </summary>
        public void Initialize(IModelLocator modelLocator,ICoreTechContext coreTechContext) {
            _modelLocator = modelLocator;
            _coreTechContext = coreTechContext;
        }

        public virtual void Reset() {
        }

        public virtual void SetLoggingEnabled(bool enabled) {
          
        }


        public virtual void RecordEvent(Enum eventName, IDictionary<string, object> eventPayload) {
            LogInfoHandler(nameof(RecordEvent),
                string.Format("eventType: {0}", eventName.ToString()),
                PayloadToString(eventPayload));
        }

        public virtual void StartInteraction(Enum interactionName, MethodInfoLog method,
            IDictionary<string, object> eventPayload = null) {
            // The method part is the NewRelic method info's text, or "No Method Info" when method
            // is null.
            LogInfoHandler(nameof(StartInteraction),
                string.Format("LoadingInteraction: {0}", interactionName.ToString()),
                method != null ? method.ToNewRelicMethodInfo().ToString() :
                "No Method Info",
                PayloadToString(eventPayload));
        }

        public virtual void TraceMethod(MethodInfoLog method, bool startTrace = true,
            IDictionary<string, object> eventPayload = null) {
            LogInfoHandler(nameof(TraceMethod),
                method != null ? method.ToNewRelicMethodInfo().ToString() :
                "No Method Info",
                string.Format("startTrace: {0}", startTrace),
                PayloadToString(eventPayload));
        }

        public virtual void StopCurrentInteraction(IDictionary<string, object> eventPayload = null) {
            LogInfoHandler(nameof(StopCurrentInteraction),
                PayloadToString(eventPayload));
        }

        public virtual void RecordInteractionEvent(Enum eventType, IDictionary<string, object> eventPayload = null) {
            LogInfoHandler(nameof(RecordInteractionEvent),
                string.Format("eventType: {0}", eventType.ToString()),
                PayloadToString(eventPayload));
        }

        public virtual void RecordInteractionEvent(string name, IDictionary<string, object> eventPayload = null) {
            LogInfoHandler(nameof(RecordInteractionEvent),
                string.Format("name: {0}", name),
                PayloadToString(eventPayload));
        }

        /// <summary>
        /// A non-null exception is printed with Exception.ToString, which includes its type,
        /// message and stack trace.
        /// </summary>
        public virtual void RecordExceptionEvent(Enum exceptionEvent, Exception exception) {
            LogInfoHandler(nameof(RecordExceptionEvent),
                string.Format("exceptionEvent: {0}", exceptionEvent.ToString()),
                exception != null ? exception.ToString() : "No Exception Specified");
        }

        /// <summary>
        /// Event name and payload are ignored here; only the fixed termination text is logged.
        /// </summary>
        public virtual void DisableLoggerEvent(Enum eventType, IDictionary<string, object> eventPayload = null) {
            LogInfoHandler("Terminated Logger");
        }

        public virtual void DisableLoggerWithInteraction(Enum interactionType, MethodInfoLog methodInfo,
            IDictionary<string, object> eventPayload = null) {
            LogInfoHandler("Terminated Logger");
        }

        #endregion

        /// <summary>
        /// Example: {"a": 1, "b": "x"} becomes "a = 1, b = x, " with a trailing separator, in the
        /// dictionary's enumeration order; null gives "NO PAYLOAD" and an empty dictionary "EMPTY
        /// PAYLOAD".
        /// </summary>
        protected static string PayloadToString(IDictionary<string, object> payload) {
            if (payload == null) {
                return "NO PAYLOAD";
            }

            if (payload.Count == 0) {
                return "EMPTY PAYLOAD";
            }

            StringBuilder sb = new StringBuilder();

            foreach (var pair in payload) {
                sb.AppendFormat("{0} = {1}, ",
                    pair.Key,
                    pair.Value);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Example: ("RecordEvent", "eventType: Spin", "NO PAYLOAD") logs "[EventLogger] :
        /// RecordEvent &gt; eventType: Spin &gt; NO PAYLOAD"; with no parameters only the message
        /// follows the prefix.
        /// </summary>
        private void LogInfo(string message, params string[] messageParameters) {
            Log.Warn(this, string.Format("[EventLogger] : {0}", 
                messageParameters != null && messageParameters.Length > 0  ? 
                message + " > " + string.Join(" > ", messageParameters) : message));
        }

        /// <summary>
        /// The params signature lets each caller pass any number of message parts.
        /// </summary>
        private delegate void LogInfoDelegate(string message, params string[] messageParameters);
    }
}
