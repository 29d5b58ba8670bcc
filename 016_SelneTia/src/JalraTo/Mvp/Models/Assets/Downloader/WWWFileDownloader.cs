/*
 * Downloads a URL through Unity's WWW class inside a coroutine that CoroutineScheduler runs in its
 * Download group. Download returns a pending promise at once. The coroutine adds a cache-busting
 * query and waits for WWW to finish. It fails the promise on a WWW error or a non-200 STATUS
 * header; otherwise it dispatches this instance, so the caller reads Text or Bytes from the same
 * WWW object.
 */
using UnityEngine;
using System.Collections;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using System;
using SelneTia.CyleBex.Core.Logging;
using System.Collections.Generic;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Downloader
{
    public class WWWFileDownloader : IFileDownloader
    {
        #region Private Variables

        private WWW _www;

        #endregion

        #region Constructor
        public WWWFileDownloader()
        {
            
        }
        #endregion

        #region Properties
        /// <summary>
        /// Check on the download status
        /// </summary>
        public bool IsDone
        {
            // No null guard here: IsDone needs DownloadFile to have started and created _www,
            // unlike the other properties, which fall back to defaults.
            get { return _www.isDone; }
        }

        /// <summary>
        /// Progress of the download (between 0-1)
        /// </summary>
        public float Progress
        {
            get
            {
                if (_www != null)
                {
                    return _www.progress;
                }

                return 0;
            }
        }

        /// <summary>
        /// The result of the download if it was a text file
        /// </summary>
        public string Text
        {
            get
            {
                if (_www != null)
                {
                    return _www.text;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The result of the download if it was a binary file
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                if (_www != null)
                {
                    return _www.bytes;
                }

                return null;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Download the file from specified URL
        /// </summary>
        public IPromise<IFileDownloader> Download( string url, FileContentType fileContentType = FileContentType.Text)
        {
            IPromise<IFileDownloader> promise = new Promise<IFileDownloader>();

            CoroutineScheduler.Instance.RunCoroutine(DownloadFile(url, promise), CoroutineScheduler.CoroutineGroupType.Download, null, null);

            return promise;
        }
        #endregion

        #region Private Methods
        private IEnumerator DownloadFile(string url, IPromise<IFileDownloader> promise)
        {
            url = NetworkUtility.GetNoCachedURLForWWW( url );

            _www = new WWW(url);

            // Yielding a WWW suspends the coroutine until the request finishes.
            yield return _www;

            if (_www == null)
            {
                string errorMessage = string.Format("UnityWebRequest is null url:{0}", url);
                ReportErrorDownload(promise, errorMessage);
            }
            else if ( string.IsNullOrEmpty( _www.error ) == false)
            {
                string errorMessage = string.Format("UnityWebRequest is error:{0} url:{1}", _www.error, url);
                ReportErrorDownload(promise, errorMessage);
            }
            else
            {
                //  TechNote: [WWW§StatusCode]
                //  https://docs.unity3d.com/ScriptReference/WWW-responseHeaders.html
                if ( _www.responseHeaders.ContainsKey("STATUS") == true )
                {
                    //  Check if the HTTP result
                    var httpResults = _www.responseHeaders["STATUS"].Split(' ');
                    // A status line such as "HTTP/1.1 200 OK" splits into three parts with the
                    // code at index 1. A line with fewer than three parts skips the check and is
                    // dispatched as success.
                    if (httpResults != null && httpResults.Length > 2)
                    {
                        if (httpResults[1] != "200")      // HTTP/1.1 200 OK
                        {
                            var statusString = _www.responseHeaders["STATUS"];
                            string errorMessage = string.Format("UnityWebRequest is error:{0} code:{1} url:{2}", statusString, httpResults[1], url);
                            ReportErrorDownload(promise, errorMessage);
                            // Ends the coroutine so the success Dispatch below is not reached
                            // after ReportFail.
                            yield break;
                        }
                    }
                }

                // Passes this downloader rather than the data; results stay available through
                // _www.
                promise.Dispatch(this);
            }
        }

        private void ReportErrorDownload( IPromise<IFileDownloader> promise , string message)
        {
            // The promise receives the message wrapped in a plain Exception.
            promise.ReportFail(new Exception(message));
        }
        #endregion
    }

}
