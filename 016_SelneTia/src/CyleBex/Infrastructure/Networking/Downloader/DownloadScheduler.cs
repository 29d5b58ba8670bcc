using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine.Networking;

namespace SelneTia.CyleBex.Infrastructure.Networking.Downloader
{
    /// <summary>
    /// Runs downloads one at a time, in the order asked, as coroutines on the scheduler given;
    /// ActiveDownload is the one running.
    /// </summary>
    public class DownloadScheduler : IDownloader
    {
        private readonly IScheduler _scheduler;
        private readonly Queue<Download> _queue = new Queue<Download>();
        private Download _active;

        public DownloadScheduler(IScheduler scheduler)
        {
            _scheduler = scheduler;
        }

        public IDownload ActiveDownload
        {
            get { return _active; }
        }

        /// <summary>
        /// The waiting downloads and the running one all fail as cancelled.
        /// </summary>
        public void CancelAll()
        {
            while (_queue.Count > 0)
            {
                _queue.Dequeue().Cancel();
            }
            if (_active != null)
            {
                _active.Cancel();
            }
        }

        public IPromise<IDownload> Download(string url, DownloadHandler handler)
        {
            return Download(new Download(url, handler));
        }

        public IPromise<IDownload> Download(string url, DownloadHandler handler, TimeSpan progressUpdateInterval)
        {
            return Download(new Download(url, handler, progressUpdateInterval));
        }

        /// <summary>
        /// A download of another kind is run as a plain download of its address into its handler.
        /// </summary>
        public IPromise<IDownload> Download(IDownload download)
        {
            var job = download as Download ?? new Download(download.Url, download.Handler);
            _queue.Enqueue(job);
            if (_active == null)
            {
                StartNext();
            }
            return job.Outcome;
        }

        private void StartNext()
        {
            _active = null;
            while (_queue.Count > 0)
            {
                var next = _queue.Dequeue();
                if (!next.IsCancelled)
                {
                    _active = next;
                    _scheduler.SubmitCoroutine(Run(next));
                    return;
                }
            }
        }

        private IEnumerator Run(Download download)
        {
            yield return download.Execute();
            StartNext();
        }
    }
}
