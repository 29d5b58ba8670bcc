namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    /// <summary>
    /// Where bundles are fetched from.
    /// </summary>
    public enum BundleLocationEnum
    {
        DeviceEmbedded,
        LocalServer,
        FTPServer,
        CDN,
        // Bundles embedded in the app's streaming assets.
        LocalStreaming = DeviceEmbedded
    }
}
