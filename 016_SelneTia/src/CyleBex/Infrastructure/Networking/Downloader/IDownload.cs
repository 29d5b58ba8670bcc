/*
 * Represents one download: its URL, the Unity DownloadHandler that receives the data, an Outcome
 * promise that resolves with the download itself, and Cancel.
 */
using SelneTia.CyleBex.Core.Promises;

using UnityEngine.Networking;

namespace SelneTia.CyleBex.Infrastructure.Networking.Downloader
{
    public interface IDownload
    {
        string Url { get; }
        IPromise<IDownload> Outcome { get; }
        DownloadHandler Handler { get; }

        void Cancel();
    }
}
