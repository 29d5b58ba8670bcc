/*
 * Wraps the AppsFlyer Unity plugin: the constructors set debug mode and the app id, then
 * initialise with the developer key, and the tracking methods forward events only after
 * EventReportingEnabled has been set.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.Infrastructure.Tracking
{
    public class AppsFlyerTracker : IAppsFlyerTracker
    {
        /// <summary>
        /// Defaults to false, so until a caller sets it, every TrackEvent call only writes a log
        /// line.
        /// </summary>
        public bool EventReportingEnabled;

        public AppsFlyerTracker(string developerKey, string appId, bool isDebug = false) : 
            this(developerKey, appId, null, isDebug)
        {}

        public AppsFlyerTracker(string developerKey, string appId, string gcmProjectNumber, bool isDebug = false)
        {
            global::AppsFlyer.setIsDebug(isDebug);
            global::AppsFlyer.setAppID(appId);
            Init(developerKey, gcmProjectNumber);
        }

        private void Init(string developerKey, string gcmProjectNumber = null)
        {
            global::AppsFlyer.init(developerKey);
            global::AppsFlyer.setCollectAndroidID(true);
            global::AppsFlyer.setCollectIMEI(true);
            // The GCM project number is registered only when one is given, and the shorter
            // constructor always passes null.
            if(!string.IsNullOrEmpty(gcmProjectNumber))
                global::AppsFlyer.setGCMProjectNumber(gcmProjectNumber);
            global::AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
        }

        /// <summary>
        /// The price is sent as given, without parsing, while the quantity is turned into text, so
        /// a quantity of 3 becomes "3" under af_quantity.
        /// </summary>
        public void TrackPayment(string currency, string price, int quantity = 1)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("af_currency", currency);
            dict.Add("af_revenue", price);
            dict.Add("af_quantity", quantity.ToString());

            TrackEvent("af_purchase", dict);
        }

        public void TrackEvent(string eventName, Dictionary<string, string> eventPayload)
        {
            if (EventReportingEnabled)
                global::AppsFlyer.trackRichEvent(eventName, eventPayload);
            else
                Core.Logging.Log.Info(this, "Apps Flyer Event Reporting Disabled");
        }

        public string UserId
        {
            set { global::AppsFlyer.setCustomerUserID(value);}
        }
        
        public string CurrencyCode
        {
            set { global::AppsFlyer.setCurrencyCode(value); }
        }
    }
}
