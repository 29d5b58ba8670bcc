/*
 * Forwards events and exceptions to the NewRelic service, giving each event name the prefix
 * AppStore and an underscore, so "Purchase" is recorded as "AppStore_Purchase". Exceptions are
 * sent under that same name.
 */
namespace SelneTia.CyleBex.Integration.Payments.Impl
{
    using System.Collections.Generic;

    using Infrastructure.Payments;

    using NewRelic;

    using System;

    internal class AppStoreLogger : IAppStoreLogger
    {
        private readonly INewRelicService _newRelicService;

        const string AppStoreEventName = "AppStore";

        const string EventNameSeparator = "_";

        public AppStoreLogger(INewRelicService newRelicService)
        {
            _newRelicService = newRelicService;
        }

        /// <summary>
        /// A null payload is passed on unchanged.
        /// </summary>
        public void RecordEvent(string name, IDictionary<string, object> eventPayload = null)
        {
            _newRelicService.RecordEvent(
                AppStoreEventName + EventNameSeparator + name, eventPayload);
        }

        /// <summary>
        /// The exception must not be null, because its Message is read without a check.
        /// </summary>
        public void RecordException(Exception exception)
        {
            // An exception made and handed on, never thrown, has no stack trace.
            _newRelicService.RecordExceptionEvent(
                exception.Message,
                exception.StackTrace ?? string.Empty,
                null,
                AppStoreEventName);
        }
    }
}
