/*
 * Internal AppsFlyer tracker that adds write-only user id, event-reporting and currency settings,
 * an internal error event, and push device-token updates.
 */
namespace SelneTia.CyleBex.Infrastructure.Tracking
{
    using System;
#pragma warning disable 108, 114

    internal interface IAppsFlyerTrackerInternal : IAppsFlyerTracker
    {
        string UserId { set; }
        bool EventReportingEnabled { set; }
        string CurrencyCode { set; }
        event Action<AppsFlyerException> AppsFlyerInternalError;
        void UpdatePushDeviceToken(byte[] notificationsRawDeviceToken);
    }
#pragma warning restore 108, 114
}
