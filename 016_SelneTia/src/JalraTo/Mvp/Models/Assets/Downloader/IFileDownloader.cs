/*
 * Downloader contract: Download takes a URL and whether to read the content as text or bytes, and
 * its promise resolves with the downloader itself, whose IsDone, Progress, Text and Bytes then
 * describe the result.
 */
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Downloader
{
    public enum DownloaderType
    {
        File,
        WWW,
        WebRequest,
        Coretech,
    }

    public enum FileContentType
    {
        Text,
        Bytes
    }

    public interface IFileDownloader
    {
        bool IsDone { get; }
        float Progress { get; }
        string Text { get; }
        byte[] Bytes { get; }
        IPromise<IFileDownloader> Download(string url, FileContentType fileContentType);
    }
}
