/*
 * Tries a list of mirror URLs in turn until one download succeeds, and reports the first success,
 * the last failure or forwarded progress through a single promise. Execute creates that promise
 * once and starts ExecuteNext. ExecuteNext asks DownloadFactory to turn the current mirror URL
 * into a download and hands it to the shared downloader. Each downloader failure raises the
 * attempt counter and calls ExecuteNext again from the fail callback. DownloadFactory must be
 * assigned before Execute is called.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Infrastructure.Networking.Downloader
{
    public class MirroredDownload
    {
        private readonly int _maxDownloadAttempts;
        
        private readonly IList<string> _mirrors;
        
        /// <summary>
        /// Created on the first Execute call and returned by every later call, so a second Execute
        /// never starts a new run.
        /// </summary>
        private IPromise<IDownload> _outcome;

        private IDownloader _downloader;

        private int _currentAttempt;

        private Exception _lastException;

        public Func<string,IDownload> DownloadFactory;
        
        public MirroredDownload(IDownloader downloader, IList<string> mirrors, int maxAttempts = 1)
        {
            _maxDownloadAttempts = maxAttempts;
            _mirrors = mirrors;
            _downloader = downloader;
        }

        public IPromise<IDownload> Execute()
        {
            if (_outcome != null) return _outcome;
            
            _outcome = new Promise<IDownload>();
            if (DownloadFactory == null)
            {
                _outcome.ReportFail(new ArgumentNullException("Download factory is null"));
                return _outcome;
            }

            if (_mirrors != null && _mirrors.Count > 0)
            {
                ExecuteNext();
            }
            else
            {
                _outcome.ReportFail(new ArgumentException("Urls is null or empty"));
            }

            return _outcome;
        }

        private void ExecuteNext()
        {
            // Attempts run from 0 up to and including the maximum, so a maxAttempts of 1 gives two
            // tries. Mirrors wrap by modulo, so two mirrors with a maximum of 3 are tried in the
            // order 0, 1, 0, 1.
            if (_currentAttempt <= _maxDownloadAttempts) // Size 4, max attempts 3, 0, 1, 2, 3
            {
                string url = _mirrors[_currentAttempt % _mirrors.Count];
                IDownload download = null;
                try
                {
                    // A throwing factory or a null download fails the whole run at once. Only
                    // failures reported by the downloader lead to another attempt.
                    download = DownloadFactory(url);
                }
                catch (Exception e)
                {
                    _outcome.ReportFail(e);
                    return;
                }

                if (download == null)
                {
                    _outcome.ReportFail(new ArgumentNullException("Download is null"));
                    return;
                }
                
                Log.Debug(this, "Attempting download {0}, {1}", url, _currentAttempt);
                _downloader.Download(download).Then(result =>
                {
                    Log.Debug(this, "Download complete");
                    _outcome.Dispatch(result);
                }).Fail(exception =>
                {
                    Log.Debug(this, "Download failed {0}", exception.ToString());
                    _lastException = exception;
                    _currentAttempt++;
                    ExecuteNext();
                }).Progress(_outcome.ReportProgress);
                
            }
            else
            {
                Log.Debug(this, "Retries exceeded");
                // Reports the downloader's most recent error. The generic exception is used only
                // when no attempt ran and nothing was recorded.
                _outcome.ReportFail(_lastException ?? new Exception("Retries exceeded"));
            }
        }
    }
}
