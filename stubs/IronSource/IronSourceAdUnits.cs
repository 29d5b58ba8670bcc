// Stands in for the IronSource ads SDK: the names of the ad units handed to init.
public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string INTERSTITIAL = "interstitial";
}
