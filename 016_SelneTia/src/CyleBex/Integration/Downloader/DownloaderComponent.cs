/*
 * Exposes download scheduling as a Unity component by forwarding every member to one shared
 * downloader service. Callers can queue a download by address and output handler, with or without
 * a progress interval, or pass a prepared download. They can also read the active download or
 * cancel all of them. The reporting variants of the service are not reachable through this
 * component.
 */
using System;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Integration.Downloader.Impl;
using UnityEngine;
using UnityEngine.Networking;

namespace SelneTia.CyleBex.Integration.Downloader
{
    [RequireComponent(typeof(Scheduler))]
    public class DownloaderComponent : MonoBehaviour, IDownloader
    {
        private IDownloader _service;
        public IDownloader Service
        {
            // Built on first use. CoreTechSingleton hands every component the same
            // DownloaderService, whose default constructor schedules on Scheduler.Instance; the
            // required Scheduler component is meant to supply that.
            get { return _service ?? (_service = CoreTechSingleton.GetOrAddSingletonObject<DownloaderService>(() => new DownloaderService())); }
        }

        public IDownload ActiveDownload
        {
            get { return Service.ActiveDownload; }
        }

        public void CancelAll()
        {
            Service.CancelAll();
        }

        public IPromise<IDownload> Download(string url, DownloadHandler output)
        {
            return Service.Download(url, output);
        }

        public IPromise<IDownload> Download(string url, DownloadHandler output, TimeSpan progressUpdateInterval)
        {
            return Service.Download(url, output, progressUpdateInterval);
        }

        public IPromise<IDownload> Download(IDownload download)
        {
            return Service.Download(download);
        }
    }
}
