/*
 * Sends CRM actions and analytics events, each returning a promise. An event can be an IEventData
 * or a name with optional type, id and change fields. Location is a settable value, and disk usage
 * can be logged under an identifier.
 */
namespace SelneTia.CyleBex.Integration.Analytics
{
    using System.Collections.Generic;
    using Core.Promises;
    using SelneTia.CyleBex.DataContracts;

    public interface IAnalyticsEventService
    {
        IPromise LogCrmAction(string eventType, string offerId = null, IDictionary<string, string> data = null, string token = null);
        IPromise SendAnalyticsEvent(IEventData data);
        IPromise SendAnalyticsEvent(string name, string type = null, string id = null, string argType = null, int? argChange = null, int? argNewValue = null);
        void LogApplicationDiskUsage(string identifier);
        string Location { get; set; }
    }
}
