/*
 * Loads asset bundles with their dependencies, then assets and scenes from them, all through
 * promises, while keeping one bundle object per remapped name in a cache. Each load first makes
 * sure the single shared manifest is downloaded. It then lowercases and remaps the bundle name,
 * and either reuses a cached bundle or creates, caches and downloads a new proxy. Results,
 * failures and progress are forwarded to a fresh promise for the caller. A failed manifest or
 * failed bundle is dropped, so the next request retries it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;
using SelneTia.Framework.Mvp.Models.Assets.Info;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle
{
    public class AssetBundleResourceManager
    {
        private IDownloader _downloaderComponent;
        private AssetBundleConfigInfo _assetBundleConfigInfo;
        private AssetBundleNetworkInfo _assetBundleNetwork;

        private Dictionary<string, IAssetBundle> _cachedBundles = new Dictionary<string, IAssetBundle>();
        
        private IAssetBundleManifest _manifest;
        /// <summary>
        /// Both settings objects are built with their type name as the constructor argument. The
        /// base URL starts from the configured host plus a trailing slash.
        /// </summary>
        public AssetBundleResourceManager(IDownloader donwloaderComponent)
        {
            _downloaderComponent = donwloaderComponent;
            _assetBundleConfigInfo = new AssetBundleConfigInfo(typeof(AssetBundleConfigInfo).Name);
            _assetBundleNetwork = new AssetBundleNetworkInfo(typeof(AssetBundleNetworkInfo).Name);
            SetSourceAssetBundleURL(_assetBundleNetwork.AssetBundleHost+"/");
        }
        
        /// <summary>
        /// Has an effect only when UseBundleFromCDN is set; otherwise the current base URL stays.
        /// The manifest and each bundle read the base URL when they are created, so a change only
        /// reaches objects created afterwards.
        /// </summary>
        public void ConfigureAssetBundleFromCDN(string url)
        {
            if (_assetBundleNetwork.UseBundleFromCDN)
            {
                SetSourceAssetBundleURL(url);
            }
        }

        private string[] _activeVariants = new string[0];
        /// <summary>
        /// The variants are kept for a manifest created later and are pushed at once to an existing
        /// one.
        /// </summary>
        public void SetActiveVariant(string[] variants)
        {
            _activeVariants = variants;
            if (_manifest != null)
            {
                _manifest.SetActiveVariants(_activeVariants);
            }
        }

        /// <summary>
        /// When no local host is set, this logs an error and falls back to the configured host.
        /// </summary>
        public void SetDevelopmentAssetBundleServer()
        {
            var url = _assetBundleNetwork.AssetBundleLocalHost;
            if (!string.IsNullOrEmpty(url))
            {
                SetSourceAssetBundleURL(url);
            }
            else
            {
                Log.Error(this, "Development Server URL could not be found.");
                SetSourceAssetBundleURL(_assetBundleNetwork.AssetBundleHost+"/");
            }
        }

        public void SetSourceAssetBundleURL(string url)
        {
            _assetBundleNetwork.SetBaseAssetBundleURL(url);
        }

        private string[] _bundleNames;

        public string[] BundleNames
        {
            get
            {
                return _bundleNames;
            }
            set
            {
                _bundleNames = value;
            }
        }

        /// <summary>
        /// Creates and downloads the manifest only on the first call or after a failure. Callers
        /// made while it is pending all share the same Outcome promise.
        /// </summary>
        private IPromise<IAssetBundleManifest> LoadManifest()
        {
            if (_manifest == null)
            {
                _manifest = new AssetBundleManifestProxyResource(_assetBundleConfigInfo, _assetBundleNetwork);
                _manifest.SetActiveVariants(this._activeVariants);
                _manifest.Download(_downloaderComponent);
                _manifest.Outcome.Then(pManifest =>
                {
                    if (pManifest != null)
                    {
                        // The current variants are applied again to the manifest that the Outcome
                        // delivers.
                        pManifest.SetActiveVariants(this._activeVariants);
                    }
                }).Fail(ex =>
                {
                    // Clearing the field makes the next LoadManifest call build and download a new
                    // manifest.
                    _manifest = null;
                });
            }
            return _manifest.Outcome;
        }

        protected IPromise<IAssetBundle> LoadBundle(IAssetBundleManifest manifestLoaded, string abundleName)
        {
            // Example: "UI" is lowercased to "ui" and then remapped through the active variants.
            // The result is the cache key.
            string remapBundleName = manifestLoaded.RemapVariantName(abundleName.ToLower());

            IAssetBundle assetBundleRequested = null;
            _cachedBundles.TryGetValue(remapBundleName, out assetBundleRequested);

            // A cached bundle is reused while it is pending or resolved. Only a rejected one is
            // replaced.
            if (assetBundleRequested != null && assetBundleRequested.Outcome.State != BasePromise.PromiseState.Rejected)
            {
                return assetBundleRequested.Outcome;
            }
            
            IPromise<IAssetBundle> assetBundlePromise = new Promise<IAssetBundle>();

            assetBundleRequested = new AssetBundleResourceProxy(remapBundleName, _assetBundleConfigInfo, _assetBundleNetwork, manifestLoaded);
            assetBundleRequested.Setup(_assetBundleConfigInfo);
            // The proxy is cached before Download starts, so a second request for the same name
            // made during the download reuses it.
            AddBundleToCache(assetBundleRequested);

            assetBundleRequested.Outcome.Then(assetBundleP =>
            {
                assetBundlePromise.Dispatch(assetBundleP);
            })
                .Fail(ex =>
                {
                    assetBundlePromise.ReportFail(ex);
                })
                .Progress(progress =>
                {
                    assetBundlePromise.ReportProgress(progress);
                });
            assetBundleRequested.Download(_downloaderComponent, _assetBundleConfigInfo.CacheEnabled);
            // The caller gets a forwarding promise rather than the bundle's own Outcome.
            return assetBundlePromise;
        }
        
        public IPromise<IAssetBundle> LoadBundle(string bundleName, bool dependencies = false)
        {
            IPromise<IAssetBundle> assetBundlePromise = new Promise<IAssetBundle>();
            // Manifest progress is forwarded as well, so the caller's promise gets progress from
            // both the manifest phase and the bundle phase.
            LoadManifest().Then(manifestLoaded =>
            {
                IPromise<IAssetBundle> loadBundlePromise;
                if (dependencies)
                {
                    loadBundlePromise = LoadBundleWithDependencies(manifestLoaded, bundleName);
                }
                else
                {
                    loadBundlePromise = LoadBundle(manifestLoaded, bundleName);
                }
                
                loadBundlePromise.Then(assetBundleP =>
                {
                    assetBundlePromise.Dispatch(assetBundleP);
                })
                .Fail(ex =>
                {
                    assetBundlePromise.ReportFail(ex);
                })
                .Progress(progress =>
                {
                    assetBundlePromise.ReportProgress(progress);
                });
            })
            .Fail(ex =>
            {
                assetBundlePromise.ReportFail(ex);
            })
            .Progress(progress =>
            {
                assetBundlePromise.ReportProgress(progress);
            });
            return assetBundlePromise;
        }

        private void AddBundleToCache(IAssetBundle bundle)
        {
            // The key is the proxy's name, which the loaders set to the remapped name. If the key
            // already exists, the entry is left unchanged.
            if (!this._cachedBundles.ContainsKey(bundle.Name))
            {
                this._cachedBundles.Add(bundle.Name, bundle);
                
                bundle.Outcome.Fail(ex =>
                {
                    // A failed download removes its entry, so a later load can try again.
                    this._cachedBundles.Remove(bundle.Name);
                });
            }
        }

        protected IPromise<IAssetBundle> LoadBundleWithDependencies(IAssetBundleManifest manifestLoaded, string abundleName)
        {
            AssetBundleGroup assetBundleGroup = new AssetBundleGroup();
            IPromise<IAssetBundle> assetBundlePromise = new Promise<IAssetBundle>();
            
            string remapBundleName = manifestLoaded.RemapVariantName(abundleName.ToLower());
            // Dependencies are asked for under the remapped name, so they match the active
            // variant.
            string[] dependencies = manifestLoaded.GetAllDependencies(remapBundleName);

            IAssetBundle assetBundleRequested = null;
            _cachedBundles.TryGetValue(remapBundleName, out assetBundleRequested);

            // A cached main bundle with no dependencies is forwarded directly. With dependencies,
            // its Outcome joins the group.
            if (assetBundleRequested != null)
            {
                if (dependencies == null || dependencies.Length == 0)
                {
                    assetBundleRequested.Outcome.Then(assetBundle =>
                    {
                        assetBundlePromise.Dispatch(assetBundle);
                    }).Fail(ex =>
                    {
                        assetBundlePromise.ReportFail(ex);
                    }).Progress(progress =>
                    {
                        assetBundlePromise.ReportProgress(progress);
                    });
                    
                    return assetBundlePromise;
                }
                
                assetBundleGroup.Add(assetBundleRequested.Outcome);
            }
            else
            {
                assetBundleRequested = new AssetBundleResourceProxy(remapBundleName, _assetBundleConfigInfo, _assetBundleNetwork, manifestLoaded);
                assetBundleRequested.Setup(_assetBundleConfigInfo);
                AddBundleToCache(assetBundleRequested);
                assetBundleRequested.Download(_downloaderComponent, _assetBundleConfigInfo.CacheEnabled);
                assetBundleGroup.Add(assetBundleRequested.Outcome);
            }
            
            // Each dependency is remapped and then either reused from the cache or created, cached
            // and started. All downloads are therefore running before the group is awaited.
            for (int i = 0; i < dependencies.Length; ++i)
            {
                string remapBundleDependencyName = manifestLoaded.RemapVariantName(dependencies[i].ToLower());
                IAssetBundle assetBundle = null;
                _cachedBundles.TryGetValue(remapBundleDependencyName, out assetBundle);
                if (assetBundle == null)
                {
                    assetBundle = new AssetBundleResourceProxy(remapBundleDependencyName, _assetBundleConfigInfo, _assetBundleNetwork, manifestLoaded);
                    assetBundle.Setup(_assetBundleConfigInfo);
                    AddBundleToCache(assetBundle);
                    assetBundle.Download(_downloaderComponent, _assetBundleConfigInfo.CacheEnabled);
                }

                assetBundleGroup.Add(assetBundle.Outcome);
            }

            // Init runs only after the main bundle's outcome and every dependency outcome have
            // been added.
            assetBundleGroup.Init();

            assetBundleGroup.Outcome.Then(assetBundleGroupParam =>
            {
                // Once the group resolves, the caller receives the main bundle, not the group.
                assetBundlePromise.Dispatch(assetBundleRequested);
            }).Fail(ex =>
            {
                assetBundlePromise.ReportFail(ex);
            }).Progress(progress =>
            {
                assetBundlePromise.ReportProgress(progress);
            });

            return assetBundlePromise;
        }

        public IPromise<T> LoadAsset<T>(AssetBundleInfo assetBundleResourceInfo) where T : UnityEngine.Object
        {
            Promise<T> promise = new Promise<T>();
            
            // Asset and scene loads always load the bundle together with its dependencies.
            LoadBundle(assetBundleResourceInfo.AssetBundleName, true).Then(assetBundle =>
            {
                // A rejection from either the bundle load or the asset load reaches the caller's
                // promise.
                assetBundle.LoadAsset<T>(assetBundleResourceInfo.AssetName).Then(asset =>
                {
                    promise.Dispatch(asset);
                }).Fail(ex =>
                {
                    promise.ReportFail(ex);
                }).Progress(progress =>
                {
                    promise.ReportProgress(progress);
                });
            })
            .Fail(ex =>
            {
                promise.ReportFail(ex);
            })
            .Progress(progress =>
            {
                promise.ReportProgress(progress);
            });
            
            return promise;
        }
        
        public IPromise<T> LoadAssetAsync<T>(AssetBundleInfo assetBundleResourceInfo) where T : UnityEngine.Object
        {
            Promise<T> promise = new Promise<T>();
            
            LoadBundle(assetBundleResourceInfo.AssetBundleName, true).Then(assetBundle =>
            {
                assetBundle.LoadAssetAsync<T>(assetBundleResourceInfo.AssetName).Then(asset =>
                {
                    promise.Dispatch(asset);
                }).Fail(ex =>
                {
                    promise.ReportFail(ex);
                }).Progress(progress =>
                {
                    promise.ReportProgress(progress);
                });
            })
            .Fail(ex =>
            {
                promise.ReportFail(ex);
            })
            .Progress(progress =>
            {
                promise.ReportProgress(progress);
            });
            
            return promise;
        }

        public IPromise LoadLevel(AssetBundleInfo assetBundleResourceInfo, bool additive, bool asyncronous)
        {
            Promise promise = new Promise();
            
            LoadBundle(assetBundleResourceInfo.AssetBundleName, true).Then(assetBundle =>
                {
                    assetBundle.LoadLevel(assetBundleResourceInfo.AssetName, additive, asyncronous).Then(()=>
                    {
                        promise.Dispatch();
                    }).Fail(ex =>
                    {
                        promise.ReportFail(ex);
                    }).Progress(progress =>
                    {
                        promise.ReportProgress(progress);
                    });
                })
                .Fail(ex =>
                {
                    promise.ReportFail(ex);
                })
                .Progress(progress =>
                {
                    promise.ReportProgress(progress);
                });
            
            return promise;
        }

        public void UnloadBundles(IEnumerable<string> assetBundles, bool unloadAllLoadedObject)
        {
            foreach(var assetBundleName in assetBundles)
            {
                // Each name goes through UnloadBundle, so each one is remapped and removed from
                // the cache.
                UnloadBundle(assetBundleName, unloadAllLoadedObject);
            }
        }

        /// <summary>
        /// Unloads every cached bundle and drops the entries, so later loads download the
        /// bundles again.
        /// </summary>
        public void UnloadAllBundles(bool unloadAllLoadedObject)
        {
            foreach (var asset in this._cachedBundles)
            {
                asset.Value.Unload(unloadAllLoadedObject);
            }
            // Entries are cleared only after the loop, because a Dictionary cannot be changed
            // while it is being enumerated.
            this._cachedBundles.Clear();
        }

        public void PrintCachedBundles()
        {
            StringBuilder builder = new StringBuilder();
            foreach (var bundle in this._cachedBundles)
            {
                // Example: keys "a" and "b" log "Bundles cached a , b , ".
                builder.Append(bundle.Key);
                builder.Append(" , ");
            }

            Log.Debug(this, "Bundles cached " + builder.ToString());
        }
        
        public void UnloadBundle(string assetBundleName, bool unloadAllLoadedObject)
        {
            // The manifest must already exist, because the name is remapped through it. The name
            // is not lowercased here, so it should be given in the lowercase form used for
            // loading.
            string remapBundleName = _manifest.RemapVariantName(assetBundleName);
            IAssetBundle assetBundle;
            if (_cachedBundles.TryGetValue(remapBundleName, out assetBundle))
            {
                assetBundle.Unload(unloadAllLoadedObject);
            }
            // Remove on a key that is not present does nothing, so unknown names are ignored.
            _cachedBundles.Remove(remapBundleName);

        }
    }
}
