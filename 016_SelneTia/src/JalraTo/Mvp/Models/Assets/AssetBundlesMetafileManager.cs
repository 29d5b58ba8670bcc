/*
 * Fetches two metafile lists, one bundled with the app through the streaming URL and one from the
 * server, and answers hash and size questions about bundles by choosing between them. Setup must
 * run before Download, which clears both lists, replaces Outcome with a new promise and starts
 * both downloads at once. Each success stores its list and calls CheckStatus, which dispatches
 * Outcome only when both lists are present. A failure clears IsBusy and fails Outcome.
 */
using SelneTia.JalraTo.Mvp.Models.Assets.Downloader;
using SelneTia.JalraTo.Core;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.CyleBex.Core.Promises;
using System;
using System.Linq;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    public class AssetBundlesMetafileManager : IAssetBundlesMetafileManager
    {
        private AssetBundlesMetafileInformation _serverAssetBundlesMetafileInformation;
        private AssetBundlesMetafileInformation _localAssetBundlesMetafileInformation;
        private string _serverUrl;
        private string _streamingUrl;

        public AssetBundlesMetafileManager()
        {
            this.Outcome = new Promise<AssetBundlesMetafileManager>();
        }
        public bool IsBusy { get; private set; }
        /// <summary>
        /// Download replaces this promise, so callers should take Outcome after calling Download.
        /// </summary>
        public IPromise<AssetBundlesMetafileManager> Outcome { get; private set; }
        public void Setup(string serverUrl, string streamingUrl)
        {
            _serverUrl = serverUrl;
            _streamingUrl = streamingUrl;
        }

        private AssetBundleInventory AssetBundleInventory => AssetBundleInventory.Instance;
        
        private AssetBundleMetafileInformation GetAssetBundleMetafileInformation(string bundleName)
        {
            // An embedded bundle whose local hash matches the server's uses the local entry. Every
            // other case uses the server entry, which is null while the server list is not loaded.
            // Because a missing server list counts as a match, an embedded bundle uses its local
            // entry in that case.
            bool bundledWithApp = AssetBundleInventory.IsAssetMarkedAsEmbedded(bundleName);
            if (bundledWithApp && DoesLocalHashMatchServerHash(bundleName))
            {
                // We'll use the hash stored in the bundled metafile file. This is what will be put into our Asset Bundle Cachedata object
                return _localAssetBundlesMetafileInformation.GetAssetBundleMetafileInformation(bundleName);
            }
            // We'll use the hash stored on the metafiles from the server. This is what will be put into our Asset Bundle Cachedata object
            return _serverAssetBundlesMetafileInformation?.GetAssetBundleMetafileInformation(bundleName);
        }
        
        public Hash128 GetHash(string bundleName)
        {
            AssetBundleMetafileInformation metafileInformation = GetAssetBundleMetafileInformation(bundleName);
            if (metafileInformation != null)
            {
                return metafileInformation.Hash128;
            }
            // Unknown bundles get a default Hash128.
            return new Hash128();
        }
        public Hash128 GetServerHash(string bundleName)
        {
            // Expects the server list to be loaded and to contain the bundle; otherwise this
            // throws a NullReferenceException.
            return _serverAssetBundlesMetafileInformation.GetAssetBundleMetafileInformation(bundleName).Hash128;
        }
        public bool DoesLocalHashMatchServerHash(string bundleName)
        {
            // Without a local list nothing can match, so the answer is false; without a server
            // list the answer is true.
            if (_localAssetBundlesMetafileInformation == null)
            {
                Debugger.LogError(this, "_localAssetBundlesMetaFileInformation is not set!");
                return false;
            }
            if (_serverAssetBundlesMetafileInformation == null)
            {
                Debugger.LogError(this, "_serverAssetBundlesMetafileInformation is not set!");
                return true;
            }

            var localInformation = _localAssetBundlesMetafileInformation.GetAssetBundleMetafileInformation(bundleName);
            var serverInformation = _serverAssetBundlesMetafileInformation.GetAssetBundleMetafileInformation(bundleName);

            // Either entry may be missing (e.g. for QA Update files); a missing entry counts as a mismatch.
            if (localInformation != null && serverInformation != null && localInformation.Hash128 == serverInformation.Hash128)
            {
                return true;
            }
            return false;
        }
        public double GetFileSize(string bundleName)
        {
            // The server list wins whenever it is loaded, even if it lacks the bundle, in which
            // case the size is the default 1 rather than the local size. With neither list loaded
            // the size is also 1.
            if (_serverAssetBundlesMetafileInformation != null)
            {
                return _serverAssetBundlesMetafileInformation.GetFileSize(bundleName);
            }
            if (_localAssetBundlesMetafileInformation != null)
            {
                return _localAssetBundlesMetafileInformation.GetFileSize(bundleName);
            }
            return 1;
        }
        public void Download()
        {
            IsBusy = true;
            Outcome = new Promise<AssetBundlesMetafileManager>();
            // Clearing both lists makes CheckStatus wait for the two downloads started here.
            _localAssetBundlesMetafileInformation = null;
            _serverAssetBundlesMetafileInformation = null;

            FileDownloader fd1 = new FileDownloader();
            var metafilesDownloadTaskLocal = fd1.Download(_streamingUrl, FileContentType.Text)
                .Then((downloader) =>
                {
                    _localAssetBundlesMetafileInformation = AssetBundlesMetafileInformation.CreateFromJson(downloader.Text);
                    CheckStatus();
                })
                .Fail((Exception ex) =>
                {
                    // Either failure fails Outcome even if the other download succeeds.
                    IsBusy = false;
                    Outcome.ReportFail(ex);
                });

            FileDownloader fd2 = new FileDownloader();
            var metafilesDownloadTask = fd2.Download(_serverUrl, FileContentType.Text)
                .Then((downloader) =>
                {
                    _serverAssetBundlesMetafileInformation = AssetBundlesMetafileInformation.CreateFromJson(downloader.Text);
                    CheckStatus();
                })
                .Fail((Exception ex) =>
                {
                    IsBusy = false;
                    Outcome.ReportFail(ex);
                });
        }
        private void CheckStatus()
        {
            if (_localAssetBundlesMetafileInformation != null && _serverAssetBundlesMetafileInformation != null)
            {
                IsBusy = false;
                Outcome.Dispatch(this);
                return;
            }
        }
    }
}
