namespace SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions
{
    /// <summary>
    /// Shown as an interstitial ad.
    /// </summary>
    public interface ILiveOpsInterstitialDisplayAction : ILiveOpsDisplayAction
    {
    }
}
