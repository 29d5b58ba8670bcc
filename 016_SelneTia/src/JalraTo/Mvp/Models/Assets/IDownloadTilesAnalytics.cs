/*
 * Receives the start, completion, abort and failure of tile downloads by bundle name, with Clear
 * to reset.
 */
namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    public interface IDownloadTilesAnalytics
    {
        void Clear();

        void OnDownloadStarted(string bundleName);
        void OnDownloadCompleted(string bundleName);

        void OnDownloadAborted(string bundleName);
        void OnDownloadFailed(string bundleName);
    }
}
