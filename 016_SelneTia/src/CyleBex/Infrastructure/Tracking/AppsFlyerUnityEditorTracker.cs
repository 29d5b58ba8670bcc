/*
 * Tracker for the Unity editor that meets IAppsFlyerTrackerInternal without calling the AppsFlyer
 * SDK: properties only store their values and the tracking methods write a line to the Unity
 * console.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.CyleBex.Infrastructure.Tracking
{
    internal class AppsFlyerUnityEditorTracker : IAppsFlyerTrackerInternal
    {
        /// <summary>
        /// Declared for the interface; this class never raises it.
        /// </summary>
        public event Action<AppsFlyerException> AppsFlyerInternalError;

        public string UserId
        {
            get;
            set;
        }
        public bool EventReportingEnabled
        {
            get;
            set;
        }
        public string CurrencyCode
        {
            get;
            set;
        }

        public void UpdatePushDeviceToken(byte[] notificationsRawDeviceToken)
        {
            Debug.Log("AppsflyerTracker - UpdatePushDeviceToken called");
        }

        public void TrackPayment(string currency, string price, int quantity = 1)
        {
            Debug.Log("AppsflyerTracker - TrackPayment - currenty: " + currency + " price: " + price);
        }

        /// <summary>
        /// Logs whatever EventReportingEnabled is set to and leaves the payload out of the message.
        /// </summary>
        public void TrackEvent(string eventName, Dictionary<string, string> eventPayload)
        {
            Debug.Log("AppsflyerTracker - TrackEvent - EventName:" + eventName);
        }
    }
}
