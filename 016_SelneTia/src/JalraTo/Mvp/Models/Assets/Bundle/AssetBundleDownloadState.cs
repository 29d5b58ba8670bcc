/*
 * Download state of a bundle; Undefined is the default value 0.
 */
namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public enum AssetBundleDownloadState
    {
        Undefined,
        InDownload,
        Completed,
        Aborted
    }
}
