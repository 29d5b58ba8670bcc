/*
 * Wraps a downloader so that downloads can also be reported to analytics. Plain calls go straight
 * to the wrapped downloader. The reporting variants queue the same download and then attach
 * started, completed and failed events to its promise. They hand back that same promise, so
 * callers see exactly the result the downloader produces. The Analytics property has to be
 * assigned before any reporting variant is called.
 */
using System;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.CyleBex.Integration.Analytics;
using UnityEngine;
using UnityEngine.Networking;

namespace SelneTia.CyleBex.Integration.Downloader.Impl
{
    internal class DownloaderService : IDownloaderService
    {
        /// <summary>
        /// Every download, cancel and active-download query goes to this downloader; this class
        /// holds no download state of its own.
        /// </summary>
        private readonly IDownloader _downloadScheduler;

        /// <summary>
        /// The component's service runs its own scheduler on the shared job scheduler.
        /// </summary>
        public DownloaderService() : this(new DownloadScheduler(Scheduler.Instance))
        {
        }

        /// <summary>
        /// Takes whatever downloader it is given, which lets a different scheduler be used in place
        /// of the default one.
        /// </summary>
        public DownloaderService(IDownloader downloader)
        {
            _downloadScheduler = downloader;
        }

        /// <summary>
        /// The reporting variants use this without a null check, so it must be set before they run;
        /// the plain Download overloads never touch it.
        /// </summary>
        public IAnalyticsEventService Analytics { get; set; }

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

        public IPromise<IDownload> Download(IDownload download)
        {
            return _downloadScheduler.Download(download);
        }

        public IPromise<IDownload> DownloadWithReporting(string url, DownloadHandler output)
        {
            // C# evaluates the arguments first, so the download is already queued before Reported
            // sends download_started.
            return Reported(url, Download(url, output));
        }

        public IPromise<IDownload> DownloadWithReporting(string url, DownloadHandler output, TimeSpan progressUpdateInterval)
        {
            return Reported(url, Download(url, output, progressUpdateInterval));
        }

        public IPromise<IDownload> DownloadWithReporting(IDownload download)
        {
            return Reported(download.Url, Download(download));
        }

        /// <summary>
        /// Sends download_started at once, then download_completed or download_failed, each with
        /// the address as the item id.
        /// </summary>
        private IPromise<IDownload> Reported(string url, IPromise<IDownload> download)
        {
            // The event goes out synchronously, before the download can settle; the completion and
            // failure events follow only when the promise resolves.
            Analytics.SendAnalyticsEvent("download_started", "download", url);
            download
                .Then(result => Analytics.SendAnalyticsEvent("download_completed", "download", url))
                .Fail(error => Analytics.SendAnalyticsEvent("download_failed", "download", url));
            return download;
        }
    }
}
