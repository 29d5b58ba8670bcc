/*
 * Lets callers subscribe to the ad SDK's rewarded-video and interstitial events through an
 * IIronSourceEventHandler value rather than the static class. Every event uses custom add and
 * remove accessors that forward the delegate to the matching static IronSourceEvents event, and
 * the handler stores nothing itself. The single instance is made on the first read of Instance and
 * is then kept in a static field.
 */
using System;

namespace SelneTia.IronSource.Plugin
{
    /// <summary>
    /// Passes each subscription straight on to the SDK's static IronSourceEvents, which raise
    /// them from the IronSourceEvents object in the scene; one instance serves the process.
    /// </summary>
    public class IronSourceEventHandler : IIronSourceEventHandler
    {
        /// <summary>
        /// Set only on the first read of Instance and kept from then on.
        /// </summary>
        private static IronSourceEventHandler _instance;

        /// <summary>
        /// Private, so Instance is the only way to get a handler.
        /// </summary>
        private IronSourceEventHandler()
        {
        }

        public static IIronSourceEventHandler Instance
        {
            // ?? creates a handler only while the field is null and returns the stored one
            // afterwards. Because every event forwards to static events, all subscriptions are
            // shared whichever reference is used.
            get { return _instance ?? (_instance = new IronSourceEventHandler()); }
        }

        #region Rewarded video

        /// <summary>
        /// The delegate goes straight into the static event, so the subscriber stays referenced
        /// there until it is removed through the matching accessor. Adding the same handler twice
        /// registers it twice, and each remove takes off one copy.
        /// </summary>
        public event Action OnRewardedVideoAdClosedEvent
        {
            add { IronSourceEvents.onRewardedVideoAdClosedEvent += value; }
            remove { IronSourceEvents.onRewardedVideoAdClosedEvent -= value; }
        }

        public event Action<bool> OnRewardedVideoAvailabilityChangedEvent
        {
            add { IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += value; }
            remove { IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= value; }
        }

        /// <summary>
        /// Failure events pass the SDK's IronSourceError to the subscriber unchanged.
        /// </summary>
        public event Action<IronSourceError> OnRewardedVideoAdShowFailedEvent
        {
            add { IronSourceEvents.onRewardedVideoAdShowFailedEvent += value; }
            remove { IronSourceEvents.onRewardedVideoAdShowFailedEvent -= value; }
        }

        public event Action<IronSourcePlacement> OnRewardedVideoAdRewardedEvent
        {
            add { IronSourceEvents.onRewardedVideoAdRewardedEvent += value; }
            remove { IronSourceEvents.onRewardedVideoAdRewardedEvent -= value; }
        }

        #endregion

        #region Interstitial

        /// <summary>
        /// Interstitial events forward the same way. Ready, closed and clicked carry no argument,
        /// while the two failure events carry an IronSourceError.
        /// </summary>
        public event Action OnInterstitialAdReadyEvent
        {
            add { IronSourceEvents.onInterstitialAdReadyEvent += value; }
            remove { IronSourceEvents.onInterstitialAdReadyEvent -= value; }
        }

        public event Action OnInterstitialAdClosedEvent
        {
            add { IronSourceEvents.onInterstitialAdClosedEvent += value; }
            remove { IronSourceEvents.onInterstitialAdClosedEvent -= value; }
        }

        public event Action<IronSourceError> OnInterstitialAdLoadFailedEvent
        {
            add { IronSourceEvents.onInterstitialAdLoadFailedEvent += value; }
            remove { IronSourceEvents.onInterstitialAdLoadFailedEvent -= value; }
        }

        public event Action OnInterstitialAdClickedEvent
        {
            add { IronSourceEvents.onInterstitialAdClickedEvent += value; }
            remove { IronSourceEvents.onInterstitialAdClickedEvent -= value; }
        }

        public event Action<IronSourceError> OnInterstitialAdShowFailedEvent
        {
            add { IronSourceEvents.onInterstitialAdShowFailedEvent += value; }
            remove { IronSourceEvents.onInterstitialAdShowFailedEvent -= value; }
        }

        #endregion
    }
}
