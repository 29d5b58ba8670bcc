/*
 * Tells whether a bundle download comes from local storage or from a server.
 */
namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle.Downloader
{
    public enum BundleDownloadLocation
    {
        local,
        server
    }
}
