/*
 * Read-only settings for download retries: PercThreshold as a float, and TimeThreshold, UrlLooping
 * and NumRetries as ints.
 */
namespace SelneTia.JalraTo.Mvp.Models.Assets.Info
{
    public interface IAssetDownloadRetryStrategy
    {
        float PercThreshold { get; }
        int TimeThreshold { get; }
        int UrlLooping { get; }
        int NumRetries { get; }
    }
}
