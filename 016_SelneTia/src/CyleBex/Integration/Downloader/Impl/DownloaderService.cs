using System;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using UnityEngine;
using UnityEngine.Networking;

namespace SelneTia.CyleBex.Integration.Downloader.Impl
{
    /// <summary>
    /// Thin adapter over one DownloadScheduler, and all downloads go through it. The component
    /// creates one instance per process through the singleton store.
    /// </summary>
    internal class DownloaderService : IDownloader
    {
        /// <summary>
        /// One scheduler per service, so ActiveDownload reports at most the single download this
        /// scheduler is running.
        /// </summary>
        private readonly DownloadScheduler _downloadScheduler = new DownloadScheduler();

        public IDownload ActiveDownload
        {
            get { return _downloadScheduler.ActiveDownload; }
        }

        public void CancelAll()
        {
            _downloadScheduler.CancelAll();
        }

        public IPromise<IDownload> Download(string url, DownloadHandler output)
        {
            return _downloadScheduler.Download(url, output);
        }

        public IPromise<IDownload> Download(string url, DownloadHandler output, TimeSpan progressUpdateInterval)
        {
            return _downloadScheduler.Download(url, output, progressUpdateInterval);
        }
    }
}
