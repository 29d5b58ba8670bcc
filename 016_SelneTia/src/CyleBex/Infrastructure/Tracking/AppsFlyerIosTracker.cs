/*
 * Wraps the AppsFlyer iOS SDK behind IAppsFlyerTrackerInternal with the same event flow as the
 * Android tracker but a different setup. The constructor sets debug mode, app ID and developer
 * key, then requests conversion data and tracks an app launch straight away. Purchases become
 * "af_purchase" rich events, all events are gated by EventReportingEnabled, and SDK internal
 * errors are raised again as AppsFlyerException.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.CyleBex.Infrastructure.Tracking
{
    using UnityEngine;

    internal class AppsFlyerIosTracker : IAppsFlyerTrackerInternal
    {
        public event Action<AppsFlyerException> AppsFlyerInternalError;

        public AppsFlyerIosTracker(string developerKey, string appId, bool isDebug = false)
        {
            AppsFlyer.setIsDebug(isDebug);

            AppsFlyer.setAppID(appId);
            // The key goes through setAppsFlyerKey instead of init, and this platform takes no GCM
            // project number.
            AppsFlyer.setAppsFlyerKey(developerKey);

            AppsFlyer.getConversionData();
            // Called in the constructor, so each construction calls trackAppLaunch once.
            AppsFlyer.trackAppLaunch();

            // Static event subscription: each instance adds its own handler.
            AppsFlyer.AppsFlyerInternalError += OnAppsFlyerInternalError;
        }

        private void OnAppsFlyerInternalError(string methodName, Exception exception)
        {
            // Without subscribers the error is discarded.
            if(AppsFlyerInternalError == null)
            {
                return;
            }

            AppsFlyerInternalError(new AppsFlyerException(methodName, "AppsFlyer Internal Error", exception));
        }

        public void TrackPayment(string currency, string price, int quantity = 1)
        {
            var eventPayload = new Dictionary<string, string>();
            eventPayload.Add("af_currency", currency);
            eventPayload.Add("af_revenue", price);
            eventPayload.Add("af_quantity", quantity.ToString());

            this.TrackEvent("af_purchase", eventPayload);
        }
        public void TrackEvent(string eventName, Dictionary<string, string> eventPayload)
        {
            // EventReportingEnabled defaults to false, so TrackPayment and TrackEvent only log
            // until it is set.
            if(this.EventReportingEnabled)
            {
                AppsFlyer.trackRichEvent(eventName, eventPayload);
            }
            else
            {
                Log.Info(this, "Apps Flyer Event Reporting Disabled");
            }
        }

        public bool EventReportingEnabled { private get; set; }

        public string UserId { set { AppsFlyer.setCustomerUserID(value); } }
        public string CurrencyCode { set { AppsFlyer.setCurrencyCode(value); } }

        public void UpdatePushDeviceToken(byte[] token)
        {
        }
    }
}
