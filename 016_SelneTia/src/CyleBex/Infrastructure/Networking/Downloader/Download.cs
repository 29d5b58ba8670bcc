using System;
using System.Collections;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine.Networking;

namespace SelneTia.CyleBex.Infrastructure.Networking.Downloader
{
    /// <summary>
    /// One GET of Url into Handler. The outcome gets the download when the answer is complete, or
    /// a DownloadException when there is none, its status is 400 or above, or it was cancelled.
    /// With a progress interval above zero, progress (0 to 1) is reported at most that often.
    /// </summary>
    public class Download : IDownload
    {
        private readonly TimeSpan _progressUpdateInterval;
        private UnityWebRequest _request;

        public Download(string url, DownloadHandler handler) : this(url, handler, TimeSpan.Zero)
        {
        }

        public Download(string url, DownloadHandler handler, TimeSpan progressUpdateInterval)
        {
            Url = url;
            Handler = handler;
            _progressUpdateInterval = progressUpdateInterval;
            Outcome = new Promise<IDownload>();
        }

        public string Url { get; private set; }
        public IPromise<IDownload> Outcome { get; private set; }
        public DownloadHandler Handler { get; protected set; }
        public bool IsCancelled { get; private set; }

        /// <summary>
        /// How much of the answer has come, 0 to 1; 0 before the request starts.
        /// </summary>
        public float Progress
        {
            get { return _request == null ? 0f : _request.downloadProgress; }
        }

        /// <summary>
        /// A finished download stays as it ended.
        /// </summary>
        public virtual void Cancel()
        {
            if (IsCancelled || Outcome.State != BasePromise.PromiseState.Pending)
            {
                return;
            }
            IsCancelled = true;
            if (_request != null)
            {
                _request.Abort();
            }
            Outcome.ReportFail(new DownloadException(this, "Download cancelled: " + Url));
        }

        /// <summary>
        /// Runs the request; the request is not disposed, so the handler keeps what it received.
        /// </summary>
        internal virtual IEnumerator Execute()
        {
            if (IsCancelled)
            {
                yield break;
            }

            _request = new UnityWebRequest(Url, "GET", Handler, null);
            var operation = _request.Send();
            var lastReport = DateTime.UtcNow;
            while (!operation.isDone)
            {
                if (_progressUpdateInterval > TimeSpan.Zero && DateTime.UtcNow - lastReport >= _progressUpdateInterval)
                {
                    lastReport = DateTime.UtcNow;
                    Outcome.ReportProgress(_request.downloadProgress);
                }
                yield return null;
            }

            if (IsCancelled)
            {
                yield break;
            }
            if (_request.isNetworkError || _request.responseCode >= 400)
            {
                Outcome.ReportFail(new DownloadException(this, _request.error ?? "HTTP status " + _request.responseCode + ": " + Url) { HttpStatusCode = _request.responseCode });
            }
            else
            {
                Outcome.Dispatch(this);
            }
        }
    }
}
