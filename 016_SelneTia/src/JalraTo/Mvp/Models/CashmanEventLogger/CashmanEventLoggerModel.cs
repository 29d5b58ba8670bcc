/*
 * Model exposed as IEventLogger that forwards every call unchanged to a CashmanActiveEventLogger
 * built in Initialize around the context's NewRelic service. The A/B test model's
 * IsAbTestEventLogger property drives that logger's SetLoggingEnabled on each change, so NewRelic
 * reporting can be turned off while local logging goes on. Initialize must run before any logging
 * call, since the delegate target is set there.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Models.CashmanAbTest;
using SelneTia.CyleBex.Context;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Application;

namespace SelneTia.JalraTo.Mvp.Models.CashmanEventLogger
{
    public class CashmanEventLoggerModel : Model, IEventLogger
    {
        private ICashmanAbTestModel CashmanAbTestModel { get { return Get<ICashmanAbTestModel>(); } }
        private IApplicationConfigurationModel ApplicationConfigurationModel { get { return Get<IApplicationConfigurationModel>(); } }

        /// <summary>
        /// Set once in Initialize; subclasses can read it but not replace it.
        /// </summary>
        protected IEventLoggerConcrete EventLogger { get; private set; }

        private IEventLoggerConcrete CreateEventLogger() {
            // The NewRelic service comes from CoreTechContext and is what the active logger
            // forwards to.
            return new CashmanActiveEventLogger(CoreTechContext.NewRelic);
        }


        protected override void Initialize() {
            EventLogger = CreateEventLogger();
            // The handler is the new logger's own method, so changes to the A/B property reach
            // exactly the instance created above.
            CashmanAbTestModel.IsAbTestEventLogger.OnChange += EventLogger.SetLoggingEnabled;
        }

        #region Implementation of IEventLogger

        /// <summary>
        /// Each member below passes its arguments straight through to EventLogger, with no checks
        /// of its own.
        /// </summary>
        public void RecordEvent(Enum eventType, IDictionary<string, object> eventPayload = null) {
            EventLogger.RecordEvent(eventType, eventPayload);
        }

        public void StartInteraction(Enum interactionName, MethodInfoLog method,
            IDictionary<string, object> eventPayload = null) {
            EventLogger.StartInteraction(interactionName, method, eventPayload);
        }

        public void TraceMethod(MethodInfoLog method, bool startTrace = true,
            IDictionary<string, object> eventPayload = null) {
            EventLogger.TraceMethod(method, startTrace, eventPayload);
        }

        public void StopCurrentInteraction(IDictionary<string, object> eventPayload = null) {
            EventLogger.StopCurrentInteraction(eventPayload);
        }

        public void RecordInteractionEvent(Enum eventType, IDictionary<string, object> eventPayload = null) {
            EventLogger.RecordInteractionEvent(eventType, eventPayload);
        }

        public void RecordInteractionEvent(string name, IDictionary<string, object> eventPayload = null) {
            EventLogger.RecordInteractionEvent(name, eventPayload);
        }

        public void RecordExceptionEvent(Enum name, Exception exception) {
            EventLogger.RecordExceptionEvent(name, exception);
        }

        public void DisableLoggerEvent(Enum eventType, IDictionary<string, object> eventPayload = null) {
            EventLogger.DisableLoggerEvent(eventType, eventPayload);
        }

        public void DisableLoggerWithInteraction(Enum interactionType, MethodInfoLog methodInfo,
            IDictionary<string, object> eventPayload = null) {
            EventLogger.DisableLoggerWithInteraction(interactionType, methodInfo, eventPayload);
        }

        #endregion
    }
}
