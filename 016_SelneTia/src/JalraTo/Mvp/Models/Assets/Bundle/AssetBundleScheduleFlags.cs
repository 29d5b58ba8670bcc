namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    /// <summary>
    /// Flags that block scheduled downloads; each is set and cleared on its own.
    /// </summary>
    public enum AssetBundleScheduleFlags
    {
        Application,
        DownloadsPermitted,
        Error,
        NetworkLoss,
        WebOrSupportPage,
        OutOfSpace,
        // The application flag under the name the pause handler uses: CDN downloads need the app
        // in the foreground.
        AllowCDN = Application
    }
}
