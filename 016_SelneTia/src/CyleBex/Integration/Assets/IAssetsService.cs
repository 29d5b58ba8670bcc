/*
 * DownloadToFile takes a URL and a file path and returns a promise of the IDownload.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;

namespace SelneTia.CyleBex.Integration.Assets
{
    public interface IAssetsService
    {
        IPromise<IDownload> DownloadToFile(string url, string file);
    }
}
