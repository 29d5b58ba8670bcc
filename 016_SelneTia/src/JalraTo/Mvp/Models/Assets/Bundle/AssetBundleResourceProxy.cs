/*
 * Wraps an AssetBundleResource and forwards almost every IAssetBundle member to it. It adds a
 * manifest reference that is used to tell whether the bundle has dependencies. The two main
 * constructors build the wrapped resource either from an already loaded Unity bundle or from a
 * bundle name that is downloaded later. Downloading, loading assets and levels, and unloading all
 * pass straight through to the wrapped resource.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.JalraTo.Mvp.Models.Assets.Info;
using UnityEngine.U2D;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public class AssetBundleResourceProxy : IAssetBundle
    {
        private IAssetBundleManifest _manifest;
        private IAssetBundle _assetBundle;

        /// <summary>
        /// Leaves both fields unset; every forwarding member dereferences the wrapped resource,
        /// which only the other constructors create.
        /// </summary>
        public AssetBundleResourceProxy()
        {
        }

        public AssetBundleResourceProxy(AssetBundle bundle, AssetBundleConfigInfo assetBundleConfigInfo, IAssetBundleManifest manifest, IAssetDownloadRetryStrategy assetDownloadRetryStrategy)
        {
            _manifest = manifest;
            _assetBundle = new AssetBundleResource(bundle, assetBundleConfigInfo, assetDownloadRetryStrategy);
        }

        public AssetBundleResourceProxy(string name, AssetBundleConfigInfo assetBundleConfigInfo, IAssetBundleManifest manifest, IAssetDownloadRetryStrategy assetDownloadRetryStrategy)
        {
            _manifest = manifest;
            _assetBundle = new AssetBundleResource(name, assetBundleConfigInfo, assetDownloadRetryStrategy);
        }

        /// <summary>
        /// This is the wrapped resource's own promise, so resolving or failing it is seen by
        /// holders of either object.
        /// </summary>
        public IPromise<IAssetBundle> Outcome {
            get
            {
                return _assetBundle.Outcome;
            }
        }

        /// <summary>
        /// Settable so a manifest can be attached or swapped after construction; HasDependencies
        /// reads it.
        /// </summary>
        public IAssetBundleManifest Manifestcontainer
        {
            get
            {
                return _manifest;
            }
            set
            {
                _manifest = value;
            }
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            _assetBundle.Unload(unloadAllLoadedObjects);
        }

        /// <summary>
        /// False when no manifest is attached or when the manifest lists no dependencies for the
        /// wrapped bundle's variant-free name; true otherwise.
        /// </summary>
        protected bool HasDependencies
        {
            get
            {
                if (_manifest == null)
                {
                    return false;
                }
                string[] dependencies = _manifest.GetDependencies(_assetBundle.NameNoVariant);

                if (dependencies.Length == 0)
                {
                    return false;
                }

                return true;
            }
        }

        public bool IsStreamedSceneAssetBundle
        {
            get
            {
                return _assetBundle.IsStreamedSceneAssetBundle;
            }
        }

        public bool IsCached(IAssetBundlesMetafileManager assetBundlesMetafileManager)
        {
            return _assetBundle.IsCached(assetBundlesMetafileManager);
        }

        /// <summary>
        /// Ignores the attached manifest and asks the static resource manager for the name with its
        /// variant.
        /// </summary>
        public string RemapVariantName(string bundleNameNoVariant)
        {
            return AssetBundleResourceManager.GetBundleWitVariant(bundleNameNoVariant);
        }

        public string Name {
            get
            {
                return _assetBundle.Name;
            }
        }

        public string NameNoVariant
        {
            get
            {
                return _assetBundle.NameNoVariant;
            }
        }

        public string Variant {
            get
            {
                return _assetBundle.Variant;
            }
        }

        public string[] GetAllAssetNames()
        {
            return _assetBundle.GetAllAssetNames();
        }

        public IPromise<T> LoadAssetAsync<T>(string assetName) where T : UnityEngine.Object
        {
            return _assetBundle.LoadAssetAsync<T>(assetName);
        }

        public T LoadAsset<T>(string assetName) where T : UnityEngine.Object
        {
            return _assetBundle.LoadAsset<T>(assetName);
        }

        public T[] LoadAllAssets<T>() where T : UnityEngine.Object
        {
            return _assetBundle.LoadAllAssets<T>();
        }

        public IPromise<T[]> LoadAllAssetsAsync<T>() where T : UnityEngine.Object
        {
            return _assetBundle.LoadAllAssetsAsync<T>();
        }

        public IPromise LoadLevel(string levelName, bool additive = false, bool asyncronous = true)
        {
            return _assetBundle.LoadLevel(levelName, additive, asyncronous);
        }

        public void Download(IDownloader downloader, IAssetBundlesMetafileManager _assetBundlesMetafileManager, bool cache)
        {
            _assetBundle.Download(downloader, _assetBundlesMetafileManager, cache);
        }

        /// <summary>
        /// Cancels only by failing the wrapped resource's Outcome with a "DownloadCancel"
        /// exception. It does not call DisposeRequest itself.
        /// </summary>
        public void DownloadCancel()
        {
            Outcome.ReportFail(new Exception("DownloadCancel"));
        }

        public void DisposeRequest()
        {
            _assetBundle.DisposeRequest();
        }

    }
}
