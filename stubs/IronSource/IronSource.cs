// Stands in for the IronSource ads SDK: the agent, answering as a network that never has an ad.
using System.Collections.Generic;

/// <summary>
/// Ads are not rebuilt: no ad is ever available or ready. A load or show that is asked for anyway
/// is answered with the matching failure event on a later frame, as the network answers when it
/// has no ad to give.
/// </summary>
public class IronSource : IronSourceIAgent
{
    private const string NoAdMessage = "No ad available";

    private static readonly IronSource _agent = new IronSource();

    private string _userId;
    private string _appKey;
    private readonly List<string> _adUnits = new List<string>();
    private bool _isPaused;
    private bool _adaptersDebug;

    public static IronSourceIAgent Agent
    {
        get { return _agent; }
    }

    public void setUserId(string userId)
    {
        _userId = userId;
    }

    public void init(string appKey, params string[] adUnits)
    {
        _appKey = appKey;
        _adUnits.Clear();
        _adUnits.AddRange(adUnits);
    }

    public void validateIntegration()
    {
    }

    public void reportAppStarted()
    {
    }

    public void onApplicationPause(bool isPaused)
    {
        _isPaused = isPaused;
    }

    public void setAdaptersDebug(bool enabled)
    {
        _adaptersDebug = enabled;
    }

    public bool isRewardedVideoAvailable()
    {
        return false;
    }

    public bool isRewardedVideoPlacementCapped(string placementName)
    {
        return false;
    }

    public void showRewardedVideo()
    {
        IronSourceEvents.Post(IronSourceEvents.RaiseRewardedVideoAdShowFailed, new IronSourceError(0, NoAdMessage));
    }

    public void showRewardedVideo(string placementName)
    {
        showRewardedVideo();
    }

    public bool isInterstitialReady()
    {
        return false;
    }

    public bool isInterstitialPlacementCapped(string placementName)
    {
        return false;
    }

    public void loadInterstitial()
    {
        IronSourceEvents.Post(IronSourceEvents.RaiseInterstitialAdLoadFailed, new IronSourceError(0, NoAdMessage));
    }

    public void showInterstitial()
    {
        IronSourceEvents.Post(IronSourceEvents.RaiseInterstitialAdShowFailed, new IronSourceError(0, NoAdMessage));
    }

    public bool isOfferwallAvailable()
    {
        return false;
    }
}
