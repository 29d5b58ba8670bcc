/*
 * Downloads a URL with UnityWebRequest inside a coroutine that CoroutineScheduler runs in its
 * Download group, following the same promise flow as the WWW downloader. Download returns a
 * pending promise at once. The coroutine sends a GET with no-cache headers and waits for it. It
 * fails the promise on a network error or any response code other than 200, and otherwise
 * dispatches this instance. The request lives in a using block, so it is disposed when the
 * coroutine leaves that block, right after Dispatch or ReportFail returns, while _webrequest still
 * refers to it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using System;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Downloader
{
    public class WebRequestFileDownloader : IFileDownloader
    {
        #region Private Variables

        private UnityWebRequest _webrequest;

        #endregion

        #region Constructor
        public WebRequestFileDownloader()
        {
            
        }
        #endregion

        #region Properties
        /// <summary>
        /// Check on the download status
        /// </summary>
        public bool IsDone
        {
            // No null guard here: IsDone needs the coroutine to have created _webrequest, unlike
            // Progress, Text and Bytes, which fall back to defaults.
            get { return _webrequest.isDone; }
        }

        /// <summary>
        /// Progress of the download (between 0-1)
        /// </summary>
        public float Progress
        {
            get
            {
                if (_webrequest != null)
                {
                    return _webrequest.downloadProgress;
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
                if (_webrequest != null && _webrequest.downloadHandler != null)
                {
                    return _webrequest.downloadHandler.text;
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
                if (_webrequest != null && _webrequest.downloadHandler != null)
                {
                    return _webrequest.downloadHandler.data;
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

            CoroutineScheduler.Instance.RunCoroutine(DownloadFile(url, promise, fileContentType), CoroutineScheduler.CoroutineGroupType.Download, null, null);

            return promise;
        }
        #endregion

        #region Private Methods
        private IEnumerator DownloadFile(string url, IPromise<IFileDownloader> promise, FileContentType fileContentType)
        {

            using (_webrequest = UnityWebRequest.Get(url))
            {
                NetworkUtility.SetNoCachedOption( _webrequest );

                // Send returns an async operation, and yielding it resumes the coroutine once the
                // request completes.
                yield return _webrequest.Send();
                
                if (_webrequest == null)
                {
                    string errorMessage = string.Format( "UnityWebRequest is null url:{0}", url );
                    ReportErrorDownload(promise, errorMessage);
                }
                else if (_webrequest.isNetworkError == true)
                {
                    string errorMessage = string.Format("UnityWebRequest is error:{0} url:{1}", _webrequest.error, url);
                    ReportErrorDownload(promise, errorMessage);
                }
                else if (_webrequest.responseCode != 200)
                {
                    string errorMessage = string.Format( "UnityWebRequest is error:{0} code:{1} url:{2}" , _webrequest.error , _webrequest.responseCode , url);
                    ReportErrorDownload(promise, errorMessage);
                }
                else
                {
                    // Only a 200 response reaches here; the dispatched instance exposes the
                    // handler's text and data.
                    promise.Dispatch(this);
                }
            }   //    using (_webrequest = UnityWebRequest.Get(url))
        }   //    private IEnumerator DownloadFile(string url, IPromise<IFileDownloader> promise, FileContentType fileContentType) 

        private void ReportErrorDownload( IPromise<IFileDownloader> promise , string message)
        {
            // The promise receives the message wrapped in a plain Exception.
            promise.ReportFail(new Exception(message));
        }
        #endregion
    }

}
