/*
 * Downloads an asset bundle manifest from a URL and answers hash, dependency and variant-name
 * queries from it. The constructor collapses doubled slashes in the URL while keeping the scheme's
 * "://", and it creates the Outcome promise. Setup picks the downloader type. Download then builds
 * an AssetBundleDownloader and fetches the bundle without caching. It extracts the
 * "AssetBundleManifest" asset, unloads the bundle, and either dispatches Outcome with this object
 * or fails it. The query methods read _manifest, which is set only by a successful Download, so
 * callers should wait for Outcome before using them.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.Framework.Mvp.Models.Assets.Bundle.Downloader;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle
{
    /// <summary>
    /// Manifest of AssetsBundle.
    /// </summary>
    public class AssetBundleManifestResource : IAssetBundleManifest
    {
        private AssetBundleManifest _manifest;

        /// <summary>
        /// An empty default means RemapVariantName finds no active variant until SetActiveVariants
        /// is called.
        /// </summary>
        private string[] _activeVariants = new string[0];

        string _url;

        private IAssetBundleDownloader _assetBundleDownloader;
        /// <summary>
        /// This default is used unless Setup runs before Download, because Download reads the type
        /// when it builds the downloader.
        /// </summary>
        private AssetBundleConfigInfo.AssetBundleDownloaderType _downloaderType = AssetBundleConfigInfo.AssetBundleDownloaderType.ExperimentalNetwork;
        private float _progressUpdateInterval = 0.2f;

        /// <summary>
        /// Manifest ctor.
        /// </summary>
        public AssetBundleManifestResource(string url)
        {
            int unpatchableUrlToken = url.IndexOf("://");

            if (unpatchableUrlToken < 0)
            {
                this._url = url.Replace("//", "/");
            }
            else
            {
                string preservedRoot = url.Substring(0, unpatchableUrlToken + 3);
                string restOfType = url.Substring(unpatchableUrlToken + 3);
                this._url = preservedRoot + restOfType.Replace("//", "/");
            }

            // Outcome exists from construction, so callers can subscribe before Download is
            // called.
            Outcome = new Promise<IAssetBundleManifest>();
        }

        /// <summary>
        /// BundleAssetWrap of AssetsBundle.
        /// </summary>
        public IPromise<IAssetBundleManifest> Outcome { get; private set; }


        public void Setup(AssetBundleConfigInfo config)
        {
            this._progressUpdateInterval = config.ProgressUpdateInterval;
            this._downloaderType = config.DownloaderType;
        }

        public void SetActiveVariants(string[] variants)
        {
            this._activeVariants = variants;
        }

        #region IAssetBundleManifest implementation

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            return _manifest.GetAssetBundleHash(assetBundleName);
        }

        public string[] GetAllDependencies(string assetBundleName)
        {
            return _manifest.GetAllDependencies(assetBundleName);
        }

        /// <summary>
        /// Among manifest bundles that have variants, this keeps those whose text before the first
        /// dot matches the requested name's. It picks the one whose variant appears earliest in
        /// _activeVariants. Example: active {"hd","sd"} and candidates "ui.sd","ui.hd" give ranks 1
        /// and 0, so "ui.hd" is returned. If nothing matches, the name is returned unchanged.
        /// </summary>
        public string RemapVariantName(string assetBundleName)
        {
            string[] allAssetBundlesWithVariant = _manifest.GetAllAssetBundlesWithVariant();
            string[] parts = assetBundleName.Split('.');

            // MaxValue means no candidate yet. MaxValue - 1 ranks a candidate with no active
            // variant below every active one, but it still beats no candidate.
            int variantIndex = System.Int32.MaxValue;
            int indexFound = -1;
            for (int i = 0; i < allAssetBundlesWithVariant.Length; i++)
            {
                string[] candidateParts = allAssetBundlesWithVariant[i].Split('.');

                // Make sure they have the same root file path
                if (candidateParts[0] != parts[0])
                    continue;

                int curIdx = System.Array.IndexOf(_activeVariants, candidateParts[1]);
                if (curIdx == -1)
                    curIdx = System.Int32.MaxValue - 1;

                // Strict comparison means that, on equal rank, the earliest candidate in the
                // manifest list is kept.
                if (curIdx < variantIndex)
                {
                    variantIndex = curIdx;
                    indexFound = i;
                }
            }

            // This is reached only when the best match has no active variant, so indexFound points
            // at a real candidate here.
            if (variantIndex == System.Int32.MaxValue - 1)
            {
                Log.Warn(this, "Ambigious asset bundle variant -> no matching active variant: " + allAssetBundlesWithVariant[indexFound]);
            }

            return (indexFound != -1) ? allAssetBundlesWithVariant[indexFound] : assetBundleName;
        }

        #endregion
        
        public void Download(SelneTia.CyleBex.Infrastructure.Networking.Downloader.IDownloader downloaderComponent)
        {
            // A new downloader is built on every call, using the type chosen by Setup or the field
            // default.
            _assetBundleDownloader = new AssetBundleDownloader(downloaderComponent, this._downloaderType);

            // The false flag downloads without the Unity cache, so HashValue is not involved.
            var promise = _assetBundleDownloader.DownloadAssetBundle(_url, false);
            promise.Then(assetBundle =>
            {
                // The manifest object is loaded before the bundle is unloaded. Unload(false) keeps
                // already loaded objects, so _manifest stays usable after this point.
                _manifest = (AssetBundleManifest)assetBundle.LoadAsset("AssetBundleManifest", typeof(AssetBundleManifest));

                if (_manifest == null)
                {
                    Log.Error(this, "Manifest not found: " + _url);
                    assetBundle.Unload(false);
                    Outcome.ReportFail(new System.Exception("Manifest not found: " + _url));
                    return;
                }

                assetBundle.Unload(false);

                // Outcome is dispatched only when the manifest was found.
                Outcome.Dispatch(this);

                Log.Info(this, "{0} bundle downloaded.", _url);
            }).Fail(exception =>
            {
                // Transport or downloader failures end up here, and Outcome fails with the same
                // exception.
                Log.Error(this, exception.Message);

                Outcome.ReportFail(exception);
            });

        }
    }
}
