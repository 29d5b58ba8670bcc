/*
 * Fetches an asset bundle through an IDownloader component by handing it a
 * DownloadHandlerAssetBundle. The component's success, failure and progress are relayed into a
 * promise that is returned right away. With caching, the handler gets HashValue so Unity can reuse
 * a cached copy of that version. Without caching, the handler is built with only the URL and a
 * zero CRC. Every failure is recorded in DownloadErrorsReporter before the promise fails.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Jobs;
using UnityEngine;
using UnityEngine.Networking;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle.Downloader
{
    /// <summary>
    /// Downloader of AssetsBundle.
    /// </summary>
    public class AssetBundleCTDownloader : IAssetBundleDownloader
    {
        private IDownloader _downloaderComponent;
        private float _progress;
        /// <summary>
        /// A default Hash128 is used for cached downloads unless HashValue is set before
        /// DownloadAssetBundle.
        /// </summary>
        private Hash128 _hashValue = new Hash128();
        
        public AssetBundleCTDownloader(IDownloader downloader)
        {
            _downloaderComponent = downloader;
        }
         
        /// <summary>
        /// Downloading progress.
        /// </summary>
        public float Progress
        {
            get { return _progress; }
        }
        
        public Hash128 HashValue
        {
            get { return _hashValue; }
            set { _hashValue = value; }
        }

        /// <summary>
        /// Load bundle on the given url.
        /// </summary>
        /// <param name="url">The url.</param>
        /// <param name="cache">If the bundle should be loaded and added to the cache.</param>
        /// <returns>An IPromise that resolves once the bundle is loaded</returns>
        public IPromise<AssetBundle> DownloadAssetBundle(string url, bool cache)
        {
            IPromise<AssetBundle> promise = new Promise<AssetBundle>();

            DownloadHandlerAssetBundle handler = null;
            
            if (cache)
            {
                // The hash selects the cached version. A CRC of 0 tells Unity to skip the CRC
                // check.
                handler = new DownloadHandlerAssetBundle(url, HashValue, 0);
            }
            else
            {
                handler = new DownloadHandlerAssetBundle(url, 0);
            }

            _downloaderComponent.Download(url, handler).Then(download =>
            {
                // The handler created above comes back through download.Handler, and its
                // assetBundle is the decoded bundle.
                DownloadHandlerAssetBundle castedHandler = (DownloadHandlerAssetBundle) download.Handler;
                promise.Dispatch(castedHandler.assetBundle);

            }).Fail(exception =>
            {
                // The URL for the error record is taken from the DownloadException's Download, not
                // from the url argument.
                DownloadException ex = exception as DownloadException;
                DownloadErrorsReporter.Instance.ReportDownloadError(ex.Download.Url, "GET", ex.StackTrace);
                promise.ReportFail(exception);
            }).Progress(progress =>
            {
                // The last reported value is kept so the Progress property can return it between
                // callbacks.
                _progress = progress;
                Log.Info(this, "progress >>" + _progress);
                promise.ReportProgress(progress);
            });

            return promise;
        }
    }
}
