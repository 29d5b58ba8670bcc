/*
 * Exposes the AppsFlyer tracker with an init call taking an app id and an optional FCM project
 * number. Conversion data, receipt validation, app-open attribution and in-app billing each get a
 * success event paired with an error or failure event.
 */
using System;
using SelneTia.CyleBex.Infrastructure.Tracking;

namespace SelneTia.CyleBex.Integration.Tracking.AppsFlyer
{
    public interface IAppsFlyerService
    {
        event Action<string> DidReceiveConversionData;
        event Action<string> DidReceiveConversionDataWithError;
        event Action<string> DidFinishValidateReceipt;
        event Action<string> DidFinishValidateReceiptWithError;
        event Action<string> OnAppOpenAttribution;
        event Action<string> OnAppOpenAttributionFailure;
        event Action OnInAppBillingSuccess;
        event Action<string> OnInAppBillingFailure;

        bool IsTracking { get; }
        IAppsFlyerTracker Tracker { get; }

        void InitializeAppsFlyer(string appId, string fcmProjectNumber = null);
    }
}
