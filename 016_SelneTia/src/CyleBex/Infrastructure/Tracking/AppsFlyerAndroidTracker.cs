/*
 * Wraps the AppsFlyer Android SDK behind IAppsFlyerTrackerInternal. The constructor configures the
 * static AppsFlyer API and starts loading conversion data. Purchases become an "af_purchase" rich
 * event, and every event passes through the EventReportingEnabled gate. SDK internal errors arrive
 * through a static event and are raised again on this instance as AppsFlyerException.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.CyleBex.Infrastructure.Tracking
{
    using UnityEngine;

    internal class AppsFlyerAndroidTracker : IAppsFlyerTrackerInternal
    {
        public event Action<AppsFlyerException> AppsFlyerInternalError;

        public AppsFlyerAndroidTracker(string developerKey, string appId, string gcmProjectNumber, bool isDebug = false)
        {
            AppsFlyer.setIsDebug(isDebug);

            AppsFlyer.setAppID(appId);
            // init gets the developer key after the app ID is set; a null or empty GCM project
            // number leaves setGCMProjectNumber uncalled.
            AppsFlyer.init(developerKey);
            AppsFlyer.setCollectAndroidID(true);
            if(!string.IsNullOrEmpty(gcmProjectNumber))
            {
                AppsFlyer.setGCMProjectNumber(gcmProjectNumber);
            }

            // The three strings name the receiver object and its success and error callback
            // methods for conversion data.
            AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");

            // The handler goes onto a static event, so each tracker constructed adds one more
            // handler and stays referenced by it.
            AppsFlyer.AppsFlyerInternalError += OnAppsFlyerInternalError;
        }

        private void OnAppsFlyerInternalError(string methodName, Exception exception)
        {
            // With no subscribers the SDK error is dropped, not thrown.
            if(AppsFlyerInternalError == null)
            {
                return;
            }

            AppsFlyerInternalError(new AppsFlyerException(methodName, "AppsFlyer Internal Error", exception));
        }

        public void TrackPayment(string currency, string price, int quantity = 1)
        {
            // Price is passed on as text unchanged; a quantity of 3 becomes "3".
            var eventPayload = new Dictionary<string, string>();
            eventPayload.Add("af_currency", currency);
            eventPayload.Add("af_revenue", price);
            eventPayload.Add("af_quantity", quantity.ToString());

            this.TrackEvent("af_purchase", eventPayload);
        }
        public void TrackEvent(string eventName, Dictionary<string, string> eventPayload)
        {
            // EventReportingEnabled is false until set, so both TrackEvent and TrackPayment only
            // log "disabled" until a caller enables it.
            if(this.EventReportingEnabled)
            {
                AppsFlyer.trackRichEvent(eventName, eventPayload);
            }
            else
            {
                Log.Info(this, "Apps Flyer Event Reporting Disabled");
            }
        }

        /// <summary>
        /// Writable from outside but readable only inside the class.
        /// </summary>
        public bool EventReportingEnabled { private get; set; }

        /// <summary>
        /// Setter-only properties forward straight to the SDK; no value is kept here.
        /// </summary>
        public string UserId { set { AppsFlyer.setCustomerUserID(value); } }
        public string CurrencyCode { set { AppsFlyer.setCurrencyCode(value); } }

        public void UpdatePushDeviceToken(byte[] token)
        {
        }
    }
}
