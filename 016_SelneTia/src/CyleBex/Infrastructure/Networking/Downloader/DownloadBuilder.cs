using System;
using System.Collections;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Policies.Reconnect;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine.Networking;

namespace SelneTia.CyleBex.Infrastructure.Networking.Downloader
{
    /// <summary>
    /// Sets up a download whose every attempt writes into a new handler from the factory. Without
    /// a retry policy a failed attempt ends it; the watchdog fails an attempt whose progress has
    /// not grown by the threshold within its time; progress is reported at the poller interval.
    /// </summary>
    public class DownloadBuilder
    {
        private readonly string _url;
        private readonly Func<DownloadHandler> _handlerFactory;
        private readonly IScheduler _scheduler;
        private IRetryStrategy _retryPolicy = new NoRetriesStrategy();
        private TimeSpan _inactivityTimeout = TimeSpan.Zero;
        private float _progressThreshold;
        private TimeSpan _progressInterval = TimeSpan.Zero;

        /// <summary>
        /// The watchdog and the progress poller run on the scheduler given.
        /// </summary>
        public DownloadBuilder(string url, Func<DownloadHandler> handlerFactory, IScheduler scheduler)
        {
            _url = url;
            _handlerFactory = handlerFactory;
            _scheduler = scheduler;
        }

        public DownloadBuilder WithRetryPolicy(IRetryStrategy retryPolicy)
        {
            _retryPolicy = retryPolicy;
            return this;
        }

        public DownloadBuilder WithInactivityWatchdog(TimeSpan timeout, float progressTreshold = 0f)
        {
            _inactivityTimeout = timeout;
            _progressThreshold = progressTreshold;
            return this;
        }

        public DownloadBuilder WithProgressPollerInterval(TimeSpan interval)
        {
            _progressInterval = interval;
            return this;
        }

        public IDownload Build()
        {
            return new RetryingDownload(this);
        }

        /// <summary>
        /// Run by the downloader like any download; each attempt is a plain download of its own.
        /// </summary>
        private class RetryingDownload : Download
        {
            private readonly DownloadBuilder _setup;
            private Download _attempt;

            public RetryingDownload(DownloadBuilder setup) : base(setup._url, null)
            {
                _setup = setup;
            }

            public override void Cancel()
            {
                base.Cancel();
                if (_attempt != null)
                {
                    _attempt.Cancel();
                }
            }

            /// <summary>
            /// The retry policy is asked with the number of retries made so far.
            /// </summary>
            internal override IEnumerator Execute()
            {
                var retries = 0;
                while (!IsCancelled)
                {
                    Handler = _setup._handlerFactory();
                    _attempt = new Download(Url, Handler);
                    _setup._scheduler.SubmitCoroutine(Watch(_attempt));
                    yield return _attempt.Execute();

                    if (IsCancelled)
                    {
                        yield break;
                    }
                    if (_attempt.Outcome.State == BasePromise.PromiseState.Resolved)
                    {
                        Outcome.Dispatch(this);
                        yield break;
                    }
                    if (!_setup._retryPolicy.ShouldRetry(retries++))
                    {
                        Exception error = null;
                        _attempt.Outcome.Fail(e => error = e);
                        Outcome.ReportFail(error ?? new DownloadException(this, "Download failed: " + Url));
                        yield break;
                    }
                }
            }

            private IEnumerator Watch(Download attempt)
            {
                var lastProgress = 0f;
                var lastMove = DateTime.UtcNow;
                var lastReport = DateTime.UtcNow;
                while (attempt.Outcome.State == BasePromise.PromiseState.Pending)
                {
                    var now = DateTime.UtcNow;
                    var progress = attempt.Progress;
                    if (progress > lastProgress && progress - lastProgress >= _setup._progressThreshold)
                    {
                        lastProgress = progress;
                        lastMove = now;
                    }
                    if (_setup._inactivityTimeout > TimeSpan.Zero && now - lastMove >= _setup._inactivityTimeout)
                    {
                        attempt.Cancel();
                        yield break;
                    }
                    if (_setup._progressInterval > TimeSpan.Zero && now - lastReport >= _setup._progressInterval)
                    {
                        lastReport = now;
                        Outcome.ReportProgress(progress);
                    }
                    yield return null;
                }
            }
        }
    }
}
