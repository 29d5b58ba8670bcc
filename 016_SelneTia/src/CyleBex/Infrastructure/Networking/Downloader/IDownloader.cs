/*
 * Runs downloads into caller-supplied Unity DownloadHandlers. Each Download overload returns a
 * promise of the IDownload. ActiveDownload exposes the current download, and CancelAll cancels
 * them.
 */
using System;
using SelneTia.CyleBex.Core.Promises;

using UnityEngine.Networking;

namespace SelneTia.CyleBex.Infrastructure.Networking.Downloader
{
    public interface IDownloader
    {
        IDownload ActiveDownload { get; }

        void CancelAll();

        IPromise<IDownload> Download(string url, DownloadHandler handler);

        /// <summary>
        /// This overload also takes a TimeSpan that sets how often progress is updated.
        /// </summary>
        IPromise<IDownload> Download(string url, DownloadHandler handler, TimeSpan progressUpdateInterval);

        /// <summary>
        /// Queues a download made by the caller.
        /// </summary>
        IPromise<IDownload> Download(IDownload download);
    }
}
