/*
 * Names the three kinds of downloader a bundle fetch can use.
 */
namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public enum AssetBundleDownloaderTypeEnum
    {
        CoreTechDownloader,
        WebRequest,
        WWW
    }
}
