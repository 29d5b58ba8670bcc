using System;

namespace SelneTia.IronSource.Plugin
{
    /// <summary>
    /// The ad events of the IronSource SDK as instance events, so the ad service takes them as a
    /// dependency instead of binding to the SDK's static events itself.
    /// </summary>
    public interface IIronSourceEventHandler
    {
        event Action OnRewardedVideoAdClosedEvent;
        event Action<bool> OnRewardedVideoAvailabilityChangedEvent;
        event Action<IronSourceError> OnRewardedVideoAdShowFailedEvent;
        event Action<IronSourcePlacement> OnRewardedVideoAdRewardedEvent;

        event Action OnInterstitialAdReadyEvent;
        event Action OnInterstitialAdClosedEvent;
        event Action<IronSourceError> OnInterstitialAdLoadFailedEvent;
        event Action OnInterstitialAdClickedEvent;
        event Action<IronSourceError> OnInterstitialAdShowFailedEvent;
    }
}
