/*
 * Extends IDownloader with downloads that report to an assignable analytics service. The overloads
 * take a URL and a Unity DownloadHandler, optionally with a progress interval, or take an
 * IDownload that is already built.
 */
namespace SelneTia.CyleBex.Integration.Downloader
{
    using System;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
    using SelneTia.CyleBex.Integration.Analytics;
    using UnityEngine.Networking;

    public interface IDownloaderService : IDownloader
    {
        IAnalyticsEventService Analytics { get; set; }

        IPromise<IDownload> DownloadWithReporting(string url, DownloadHandler output);

        IPromise<IDownload> DownloadWithReporting(string url, DownloadHandler output, TimeSpan progressUpdateInterval);

        IPromise<IDownload> DownloadWithReporting(IDownload download);
    }
}
