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
        OutOfSpace
    }
}
