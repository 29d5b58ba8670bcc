// Stands in for the IronSource ads SDK: the agent interface that IronSource.Agent hands out.
public interface IronSourceIAgent
{
    void setUserId(string userId);
    void init(string appKey, params string[] adUnits);
    void validateIntegration();
    void reportAppStarted();
    void onApplicationPause(bool isPaused);
    void setAdaptersDebug(bool enabled);

    bool isRewardedVideoAvailable();
    bool isRewardedVideoPlacementCapped(string placementName);
    void showRewardedVideo();
    void showRewardedVideo(string placementName);

    bool isInterstitialReady();
    bool isInterstitialPlacementCapped(string placementName);
    void loadInterstitial();
    void showInterstitial();

    bool isOfferwallAvailable();
}
