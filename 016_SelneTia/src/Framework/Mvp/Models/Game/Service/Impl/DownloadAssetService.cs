/*
 * Downloads a game's zip asset to its local path and reports the outcome through a promise.
 * DownloadAsset returns an already dispatched promise when the zip file exists. It fails early
 * when storage is full, and otherwise calls DownloadAssetInternal, which opens a file stream and
 * starts a retried download through the shared downloader. The stream and the asset being fetched
 * live in fields from the start of the download until the completion or failure callback. That
 * callback closes the stream, records or removes the asset's signature in the persistent store,
 * and clears the asset. Analytics events for start, failure and completion are chosen by asset
 * type.
 */
using System;
using System.IO;
using SelneTia.CyleBex.Core.Policies.Reconnect;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.CyleBex.Integration.Downloader;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.PersistentStore;
using SelneTia.Framework.Promises.Impl;
using UnityEngine.Networking;

namespace SelneTia.Framework.Mvp.Models.Game.Service.Impl
{
    public class DownloadAssetService : Model, IDownloadAssetService
    {
        /// <summary>
        /// Opened in DownloadAssetInternal and closed by whichever of OnDownloadComplete or
        /// OnDownloadFailed runs; the download handlers write straight into it.
        /// </summary>
        FileStream _downloadFileStream;
        /// <summary>
        /// Asset of the download in progress; the completion and failure callbacks read it for
        /// logging and store updates, then set it back to null.
        /// </summary>
        IGameZipAsset _asset;

        public DownloadAssetService() { }

        public IPromise DownloadAsset(IGameZipAsset asset)
        {
            Promise outcomePromise = new Promise();

            // Existence of the local zip file alone decides whether a download is needed;
            // signature freshness is not checked here.
            if (!IsDownloaded(asset))
            {
                if (DiskUtility.Instance.IsOutOfSpace)
                {
                    outcomePromise.ReportFail(new AssetException(GameAssetError.DeviceStorageFull));
                    return outcomePromise;
                }

                return DownloadAssetInternal(asset);
            }

            outcomePromise.Dispatch();
            return outcomePromise;
        }

        private IPromise DownloadAssetInternal(IGameZipAsset asset)
        {
            LogAssetLoadStarted(asset);

            // A missing URL fails with a configuration error before the file stream is opened, so
            // no zip file is created for it.
            if (asset.DownloadUrl == null)
            {
                LogAssetLoadFailed(asset, "asset.DownloadUrl must not be null");
                Promise outcomePromise = new Promise();
                outcomePromise.ReportFail(new LoadingException(LoadingError.GameNotConfiguredCorrectly));
                return outcomePromise;
            }

            _asset = asset;

            try
            {
                // FileMode.Create creates the zip or truncates an existing one; an exception here,
                // such as an invalid path, goes to the catch below and becomes a failed promise.
                _downloadFileStream = new FileStream(asset.LocalZipUrl, FileMode.Create);

                IDownloaderService downloader = CoreTechContext.Downloader;

                // The factory lambda reads the field on each call, and DownloadHandlerFactory
                // rewinds the stream, so every handler it builds writes into the same file from
                // its beginning.
                DownloadBuilder downloaderBuilder = new DownloadBuilder(asset.DownloadUrl, () => DownloadHandlerFactory(_downloadFileStream), Scheduler.Instance);
                // Settings given to the builder are five retries through MaxRetriesStrategy, an
                // inactivity watchdog of 20 seconds with a 0.01 progress threshold, and a 30 ms
                // progress poll interval.
                downloaderBuilder
                        .WithRetryPolicy(new MaxRetriesStrategy(5))
                        .WithInactivityWatchdog(TimeSpan.FromSeconds(20), progressTreshold: 0.01f)
                        .WithProgressPollerInterval(TimeSpan.FromMilliseconds(30));

                var download = downloader.Download(downloaderBuilder.Build());
                // The failure callback is attached to the raw download itself, separately from the
                // promise returned to the caller.
                download.Fail(OnDownloadFailed);

                // The wrapper hands the finished download to OnDownloadComplete, which decides
                // whether the returned promise dispatches or fails.
                IPromise complete = new ConditionalPromiseWrapper<IDownload>(download)
                    .Condition(OnDownloadComplete);

                return complete;
            }

            catch (Exception exception)
            {
                LogAssetLoadFailed(_asset, "asset.DownloadUrl error creating file!");
                Promise outcomePromise = new Promise();
                outcomePromise.ReportFail(exception);
                return outcomePromise;
            }
        }

        private void OnDownloadComplete(IDownload data, IPromise outcome)
        {
            // Closing the stream flushes the zip to disk before the asset is recorded as
            // downloaded.
            _downloadFileStream.Close();

            // The signature stored under the asset name is what UnzipAssetService.IsLatest
            // compares later; a false return is treated as a configuration error.
            if (this.Get<IPersistentStoreModel>().AddOrUpdateKeyAndValue(_asset.Name, _asset.Signature))
            {
                LogAssetLoadComplete(_asset);
                outcome.ReportProgress(1f);
                outcome.Dispatch();
            }
            else
            {
                LogAssetLoadFailed(_asset, "asset.Name or asset.Signature must not be null");
                outcome.ReportFail(new LoadingException(LoadingError.GameNotConfiguredCorrectly));
            }

            _asset = null;
        }

        private void OnDownloadFailed(Exception exception)
        {
            _downloadFileStream.Close();

            LogAssetLoadFailed(_asset, exception.Message);
            // With the key removed, IsLatest in the unzip service returns false for this asset, so
            // a partly written zip is not extracted.
            this.Get<IPersistentStoreModel>().RemoveKey(_asset.Name);
            _asset = null;
        }

        private bool IsDownloaded(IGameZipAsset asset)
        {
            return File.Exists(asset.LocalZipUrl);
        }

        private void LogAssetLoadStarted(IGameZipAsset asset)
        {
            // Types other than Game and Provider match no case and log nothing; the failure and
            // completion loggers below behave the same way.
            switch(asset.Type)
            {
                case GameAssetType.Game:
                    this.Get<Analytics.IAnalyticsModel>().LogAssetsGameStarted(asset.ID);
                    break;
                case GameAssetType.Provider:
                    this.Get<Analytics.IAnalyticsModel>().LogAssetsCommonStarted();
                    break;
            }
        }

        private void LogAssetLoadFailed(IGameZipAsset asset, string error)
        {
            switch (asset.Type)
            {
                case GameAssetType.Game:
                    this.Get<Analytics.IAnalyticsModel>().LogAssetsGameFailed(asset.ID);
                    break;
                case GameAssetType.Provider:
                    this.Get<Analytics.IAnalyticsModel>().LogAssetsCommonFailed(error);
                    break;
            }
        }

        private void LogAssetLoadComplete(IGameZipAsset asset)
        {
            switch (asset.Type)
            {
                case GameAssetType.Game:
                    this.Get<Analytics.IAnalyticsModel>().LogAssetsGameCompleted(asset.ID);
                    break;
                case GameAssetType.Provider:
                    this.Get<Analytics.IAnalyticsModel>().LogAssetsCommonCompleted();
                    break;
            }
        }

        /// <summary>
        /// Throws on a null stream and seeks to position 0 when the stream supports seeking, so
        /// each new handler overwrites the file from the start.
        /// </summary>
        private DownloadHandler DownloadHandlerFactory(FileStream fileStream)
        {
            if (fileStream == null)
            {
                throw new ArgumentNullException("Stream cannot be null");
            }

            if (fileStream.CanSeek)
            {
                fileStream.Seek(0, SeekOrigin.Begin);
            }

            return new DownloadHandlerStream(fileStream, false);
        }
    }
}
