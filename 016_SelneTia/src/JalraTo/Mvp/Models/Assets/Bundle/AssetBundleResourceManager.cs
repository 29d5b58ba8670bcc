/*
 * Loads Unity asset bundles on request and links the sprite atlases inside them to an atlas
 * manager that answers Unity's late-binding atlas requests. A public load first waits for the
 * metafile manager's download, then for the manifest download, and only then resolves the bundle.
 * Bundle names are reduced to their part before the first '.', and each bundle is looked for in
 * the cacher, then among bundles already in memory; if neither has it, a new download proxy is
 * created. That download goes to the scheduler for game tile and collectable bundles, and to the
 * downloader processor for all others. Dependency walks read the loaded manifest, so LoadManifest
 * must run before them. Unloading unlinks atlases, removes tags and drops cache entries, and the
 * in-memory manager, the bundle remapper and the name cache are static and shared by every
 * instance.
 */
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Mvp.Models.Assets.Info;
using SelneTia.JalraTo.Mvp.Models.CashmanAbTest;
using SelneTia.CyleBex.Core;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;
using SelneTia.Framework.Mvp.Models.Assets.Bundle.Downloader;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.U2D;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    /// <summary>
    /// Most state is per instance and built lazily by the properties below, so the order in which
    /// they are first read decides which dependent objects exist at a given time.
    /// </summary>
    public class AssetBundleResourceManager
    {
        /// <summary>
        /// Variant suffixes that IsBundleWithSlicingVariant accepts, held in
        /// _appSlicingAssetBundleVariant.
        /// </summary>
        public const string XDVariant = "xd";
        public const string HDVariant = "hd";

        /// <summary>
        /// Maps a bundle name to its text before the first '.'. The stripped name is also mapped to
        /// itself, so a later lookup by the short name hits the cache directly.
        /// </summary>
        private static readonly Dictionary<string, string> _noVariantNameCache = new Dictionary<string, string>();
        private static string[] _appSlicingAssetBundleVariant = new string[] { XDVariant, HDVariant };
        private IDownloader _downloaderComponent;
        private ICashmanAbTestModel _cashmanAbTestModel;

        /// <summary>
        /// Static, so every instance shares one in-memory manager. SetDirty is called on it before
        /// and after nearly every load, cache or unload step.
        /// </summary>
        private static AssetBundleInMemoryManager _assetBundleInMemoryManager = new AssetBundleInMemoryManager();
        /// <summary>
        /// Created by LoadManifest and set back to null when the manifest download fails or
        /// ClearBundleCache runs. GetBundleDependencies dereferences it, so any dependency query
        /// needs a manifest created first.
        /// </summary>
        private IAssetBundleManifest _manifest;
        /// <summary>
        /// Starts empty. GetTextureVariant reads index 0, so it needs ActiveVariant to be set to a
        /// non-empty array beforehand.
        /// </summary>
        private string[] _activeVariants = new string[0];
        /// <summary>
        /// The same retry strategy instance is passed to the manifest proxy and to every bundle
        /// proxy built here.
        /// </summary>
        private readonly IAssetDownloadRetryStrategy _assetDownloadRetryStrategy = new AssetDownloadRetryStrategy(0.08f, 20, 0, 6);
        /// <summary>
        /// Maps a tag to the bundle names that carry it. SetTag fills it, and unloads remove names
        /// from it.
        /// </summary>
        private TaggingSystem<string> _taggingSystem = new TaggingSystem<string>();
        
        /// <summary>
        /// Holds one AtlasInfo per lowercase atlas name. The constructor subscribes it to Unity's
        /// sprite atlas events.
        /// </summary>
        private AtlasManager _atlasManager = new AtlasManager();

        private AssetBundleCacher _assetBundleCacher;
        private string[] _bundleNames;

        /// <summary>
        /// Static, rebuilt each time a manifest loads successfully. While it is null,
        /// GetBundleWitVariant returns names unchanged.
        /// </summary>
        private static BundleRemapper _bundleRemapper;

        /// <summary>
        /// Tag source that SetTag uses when a caller passes no tag function.
        /// </summary>
        private readonly IAssetBundleTagProvider AssetBundleProvider = new DefaultAssetBundleTagProvider();
       
        /// <summary>
        /// Created in the constructor and used by RequestAssetBundleDownload for every bundle that
        /// the scheduler does not take.
        /// </summary>
        private AssetBundleDownloaderProcessor _assetBundleDownloaderProcessor;
        private AssetBundleAtlasDependencies _assetBundleAtlasDependencies;
		/// <summary>
		/// Filled on first read of the AssetBundleSchedulerManager property. Subscribing to any
		/// download event, or setting any flag, priority or pause, creates it.
		/// </summary>
		private IAssetBundleSchedulerManager _assetBundleSchedulerManager;
	    private IAssetBundlesMetafileManager _assetBundlesMetafileManager;
	    
		
		
	    /// <summary>
	    /// Building the processor reads BundleCacher, AssetBundlesMetafileManager and
	    /// AssetBundleConfigInfo, so all three exist once construction ends. A null AB test model
	    /// is logged as an error, but construction still continues.
	    /// </summary>
	    public AssetBundleResourceManager(IDownloader downloaderComponent, ICashmanAbTestModel cashmanAbTestModel)
        {
            _downloaderComponent = downloaderComponent;
            _cashmanAbTestModel = cashmanAbTestModel;

            if (_cashmanAbTestModel == null)
                UnityEngine.Debug.LogError("Cashman AB test model is null!");
            
	        _assetBundleDownloaderProcessor = new AssetBundleDownloaderProcessor(BundleCacher, _downloaderComponent, AssetBundlesMetafileManager, AssetBundleConfigInfo.CacheEnabled);

            // Unity raises atlasRequested for atlases that are not bound at build time, and the
            // atlas manager answers once LoadAllAtlasAsync has linked the matching atlas. No
            // unsubscription appears in this class.
            SpriteAtlasManager.atlasRequested += _atlasManager.RequestAtlas;
	        SpriteAtlasManager.atlasRegistered += _atlasManager.AtlasHasBeenRegistered;
        }
        
        /// <summary>
        /// Raised with the variant-free name when a bundle's outcome fails for a reason other than
        /// OperationAbortedException. It is invoked through the Call extension.
        /// </summary>
        public event Action<string> BundleLoadFailed;

        public static AssetBundleInMemoryManager AssetBundleInMemoryManager
        {
            get { return _assetBundleInMemoryManager; }
        }

        private AssetBundleInventory BundleInventory
        {
            get { return AssetBundleInventory.Instance; }
        }
    
        /// <summary>
        /// Loaded from Resources once and reused. It tells which bundles are atlas bundles and
        /// which atlases each bundle links to.
        /// </summary>
        private AssetBundleAtlasDependencies AssetBundleAtlasDependencies
        {
            get
            {
                if (_assetBundleAtlasDependencies == null)
                {
                    _assetBundleAtlasDependencies = Resources.Load<AssetBundleAtlasDependencies>("AssetBundleAtlasDependencies");
                }
                return _assetBundleAtlasDependencies;
            }
        }

	    /// <summary>
	    /// Lazy creation shares the cacher, downloader, metafile manager and config with the rest
	    /// of this class.
	    /// </summary>
	    private IAssetBundleSchedulerManager AssetBundleSchedulerManager
	    {
		    get
		    {
			    if (_assetBundleSchedulerManager == null)
			    {
				    _assetBundleSchedulerManager = new AssetBundleSchedulerManager(BundleCacher, _downloaderComponent, AssetBundlesMetafileManager, AssetBundleConfigInfo);
			    }

			    return _assetBundleSchedulerManager;
		    }
	    }
	    
		/// <summary>
		/// The field is assigned before SetupHost runs, so SetupHost's own read of this property
		/// returns this same instance instead of recursing. For CDN configs the host is not set
		/// here; it waits for ConfigureAssetBundleFromCDN. ClearBundleCache nulls the field, so the
		/// next read builds a fresh manager.
		/// </summary>
		private IAssetBundlesMetafileManager AssetBundlesMetafileManager 
	    { 
		    get
		    {
			    if (_assetBundlesMetafileManager == null)
			    {
				    _assetBundlesMetafileManager = new AssetBundlesMetafileManager();

				    if (AssetBundleConfigInfo.BundleLocation != BundleLocationEnum.CDN) 
					{
						SetupHost(AssetBundleConfigInfo.AssetBundleServerHost);
					}
			    }

			    return _assetBundlesMetafileManager;
		    }
	    }

	    /// <summary>
	    /// Writes the host into the config first, then builds both "Metafiles.json" paths from the
	    /// config's remote and local streaming host properties and passes them to the metafile
	    /// manager.
	    /// </summary>
	    private void SetupHost(string serverHost)
	    {
		    AssetBundleConfigInfo.AssetBundleServerHost = serverHost;
		    
		    string metafilesPath = Path.Combine(AssetBundleConfigInfo.AssetBundleHost, "Metafiles.json");
		    string localStreamingPath = Path.Combine(AssetBundleConfigInfo.AssetBundleLocalStreamingHost, "Metafiles.json");
		    AssetBundlesMetafileManager.Setup(metafilesPath, localStreamingPath);
	    }

        public static string[] AppSlicingAssetBundleVariant
        {
            get { return _appSlicingAssetBundleVariant; }
        }

        /// <summary>
        /// True only when the inventory marks the bundle as embedded and its last dot segment is
        /// "xd" or "hd". For example, an embedded "menu.hd" gives true, while "menu" (empty
        /// variant) and "menu.sd" give false.
        /// </summary>
        public static bool IsBundleWithSlicingVariant(string bundleName)
        {
            if (!AssetBundleInventory.Instance.IsAssetMarkedAsEmbedded(bundleName))
                return false;

            string variant, bundleWithowVariant;
            AssetBundleResourceManager.GetBundleInfo(bundleName, out bundleWithowVariant,out variant);

            if (String.IsNullOrEmpty(variant))
                return false;

            if (!AssetBundleResourceManager.AppSlicingAssetBundleVariant.Contains(variant))
                return false;

            return true;
        }

        /// <summary>
        /// The variant is the last dot segment and the name is the first. For example, "menu.hd"
        /// gives "menu" and "hd", while "a.b.hd" gives "a" and "hd" with the middle segment
        /// dropped, and "menu" gives "menu" and an empty variant.
        /// </summary>
        public static void GetBundleInfo(string bundle,out string bundleNameWithNoVariant,out string variant)
        {
            var bundleNameSplit = bundle.Split('.');
            if (bundleNameSplit.Length > 1)
            {
                variant = bundleNameSplit[bundleNameSplit.Length - 1];
            }
            else
            {
                variant = string.Empty;
            }

            bundleNameWithNoVariant = bundleNameSplit[0];
        }


        /// <summary>
        /// Applies the host whatever the bundle location is, unlike ConfigureAssetBundleFromCDN.
        /// </summary>
        public void SetSourceAssetBundleURL(string serserHost)
        {
	        SetupHost(serserHost);
        }

        protected AssetBundleConfigInfo AssetBundleConfigInfo
        {
            get
            {
                if (_assetBundleConfigInfo == null) {
                    _assetBundleConfigInfo = AssetBundleConfigInfo.CreateInstance();
                }
                return _assetBundleConfigInfo;
            }
        }

        private AssetBundleConfigInfo _assetBundleConfigInfo;

        /// <summary>
        /// The URL is ignored unless the config's bundle location is CDN.
        /// </summary>
        public void ConfigureAssetBundleFromCDN(string url)
        {
            if (AssetBundleConfigInfo.BundleLocation == BundleLocationEnum.CDN)
            {
                SetSourceAssetBundleURL(url);
            }
        }


        /// <summary>
        /// The setter forwards to a manifest that already exists. If none exists yet, LoadManifest
        /// applies the stored array when it creates one. The remapper is rebuilt only on a
        /// successful manifest load, not here.
        /// </summary>
        public string[] ActiveVariant
        {
            get { return _activeVariants; }
            set
            {
                _activeVariants = value;

                if (_manifest != null)
                    _manifest.SetActiveVariants(_activeVariants);
            }
        }

        public string[] BundleNames
        {
            get { return _bundleNames; }
            set { _bundleNames = value; }
        }

        /// <summary>
        /// Holds the IAssetBundle entries keyed by variant-free name, lazily created.
        /// </summary>
        protected AssetBundleCacher BundleCacher
        {
            get
            {
                if (_assetBundleCacher == null)
                    _assetBundleCacher = new AssetBundleCacher();

                return _assetBundleCacher;
            }
        }

        /// <summary>
        /// The proxy is created and its download started only when _manifest is null, so concurrent
        /// callers share one Outcome. On success, the active variants are applied to the loaded
        /// manifest and the static remapper is rebuilt from them. On failure, _manifest is cleared
        /// so the next call starts a new download, while promises already handed out keep the
        /// failure.
        /// </summary>
        private IPromise<IAssetBundleManifest> LoadManifest()
        {
            if (_manifest == null)
            {
                _manifest = new AssetBundleManifestProxyResource(AssetBundleConfigInfo, AssetBundleConfigInfo, _assetDownloadRetryStrategy);
                _manifest.SetActiveVariants(_activeVariants);
                _manifest.Download(_downloaderComponent, AssetBundlesMetafileManager);
                _manifest.Outcome
                    .Then(pManifest =>
                    {
                        if (pManifest != null)
                        {
	                        pManifest.SetActiveVariants(_activeVariants);
                            _bundleRemapper = new BundleRemapper(pManifest, _activeVariants);
                        }
                    })
                    .Fail((ex) =>
                    {
                        _manifest = null;
                    });
            }

            return _manifest.Outcome;
        }

        /// <summary>
        /// Uses the first dot segment, the same as GetBundleInfo. For example, "shop.hd" returns
        /// "shop" and leaves both "shop.hd" and "shop" in the cache pointing to "shop".
        /// </summary>
        public static string GetBundleWithNoVariant(string bundle)
        {
            string bundleWithoutVariant;
            if (!_noVariantNameCache.TryGetValue(bundle, out bundleWithoutVariant))
            {
                bundleWithoutVariant = bundle.Split('.').First();
                _noVariantNameCache.Add(bundle, bundleWithoutVariant);

                if (!_noVariantNameCache.ContainsKey(bundleWithoutVariant)) {
                    _noVariantNameCache.Add(bundleWithoutVariant, bundleWithoutVariant);
                }
            }

            return bundleWithoutVariant;
        }

        /// <summary>
        /// Before any manifest has loaded, the name is logged and returned unchanged; after that,
        /// the remapper chooses the variant name.
        /// </summary>
        public static string GetBundleWitVariant(string bundleameNoVariant)
        {
            if (_bundleRemapper == null)
            {
                UnityEngine.Debug.Log("_bundleRemapper null GetBundleWitVariant "+ bundleameNoVariant);
                return bundleameNoVariant;
            }
                return _bundleRemapper.RemapVariantName(bundleameNoVariant);
        }

        /// <summary>
        /// With the default empty array, this index throws, so ActiveVariant must be set first.
        /// </summary>
        public string GetTextureVariant()
        {
            return ActiveVariant[0];
        }

        /// <summary>
        /// True only when the cacher reports Completed for this bundle and for every bundle in its
        /// dependency list. inProcess records visited names, so cycles end. The bundle itself heads
        /// its own dependency list and is skipped because it is already recorded. This needs the
        /// manifest loaded, because GetBundleDependencies reads it.
        /// </summary>
        public bool HasBeenDownloaded(string bundleWithNoVariant, List<string> inProcess)
        {
            bundleWithNoVariant = GetBundleWithNoVariant(bundleWithNoVariant);
            if (inProcess == null)
            {
                inProcess = new List<string>();
            }
            inProcess.Add(bundleWithNoVariant);
            bool dependencyCheck = false;
            if (BundleCacher.GetState(bundleWithNoVariant) == AssetBundleDownloadState.Completed)
            {
                var dependeciesToCheck = GetBundleDependencies(bundleWithNoVariant).ToArray();
                dependencyCheck = HasBeenDownloaded(dependeciesToCheck, inProcess);
            }

            return dependencyCheck;
        }

        /// <summary>
        /// Stops at the first bundle that is not downloaded. Names already in inProcess count as
        /// passing, and an empty array returns true.
        /// </summary>
        public bool HasBeenDownloaded(string[] bundleNamesNoVariant, List<string> inProcess)
        {
            for (int i = 0; i < bundleNamesNoVariant.Length; i++)
            {
                string bundleName = bundleNamesNoVariant[i];

                if (inProcess != null && inProcess.Contains(bundleName))
                {
                    continue;
                }

                if (!HasBeenDownloaded(bundleName, inProcess))
                {
                    return false;
                }
            } 
            return true;
        }


        /// <summary>
        /// Streamed scene bundles are skipped, because Unity does not load assets from them. Each
        /// atlas is stored under its lowercase name together with its bundle and atlas object, and
        /// pending atlas requests are then answered. The output resolves only after every atlas is
        /// handled, and it fails if the async load fails.
        /// </summary>
        private IPromise LoadAllAtlasAsync(IAssetBundle assetBundle)
        {
            Promise output = new Promise();


            if (!assetBundle.IsStreamedSceneAssetBundle)
            {
                assetBundle.LoadAllAssetsAsync<SpriteAtlas>()
                .Then(atlases =>
                {
                    foreach (SpriteAtlas atlas in atlases)
                    {
                        string tag = atlas.name.ToLower();
                        AtlasInfo atlasInfo = _atlasManager.GetATlasInfo(tag);
                        atlasInfo.AssetBundle = assetBundle;
                        atlasInfo.Atlas = atlas;
                        _atlasManager.LinkAtlasToPendingCallback(atlasInfo);
                    }
                    output.Dispatch();
                })
                .Fail((exception) =>
                {
                    output.ReportFail(exception);
                });
            } else
            {
                output.Dispatch();
            }


            return output;
        }

        /// <summary>
        /// Loads one bundle without its dependencies. A cached bundle that has not failed returns
        /// its own outcome, with no second atlas pass.
        /// </summary>
        protected IPromise<IAssetBundle> LoadBundle(IAssetBundleManifest manifestLoaded, string bundleNameNoVariant, Func<string, string> tag)
        {

            AssetBundleInMemoryManager.SetDirty();

            // A cached entry whose outcome FAILED is passed over here, so a new resource is built
            // for it below.
            IAssetBundle assetBundle = BundleCacher.GetCachedBundle(bundleNameNoVariant);

            if (assetBundle != null && assetBundle.Outcome.State != BasePromise.PromiseState.FAILED)
            {
                return assetBundle.Outcome;
            }
        
            IPromise<IAssetBundle> assetBundlePromise = new Promise<IAssetBundle>();                

            bool bundleImmediatellyAvailable;
            IAssetBundle currentAssetBundleInfo = CreateAssetBundleResource(manifestLoaded, bundleNameNoVariant, tag, out bundleImmediatellyAvailable );

            // Handlers are attached before the download is requested below, so the outcome is
            // already observed when the download starts. On success, atlases load before the
            // wrapper resolves.
            currentAssetBundleInfo.Outcome.Then((assetBundleP) =>
            {

                LoadAllAtlasAsync(assetBundleP).Then(() =>
                {
                    AssetBundleInMemoryManager.SetDirty();
                    assetBundlePromise.Dispatch(assetBundleP);

                })
                .Fail((exception) =>
                {

                    assetBundlePromise.ReportFail(exception);
                });
            })
            .Fail((ex) =>
            {
                // Aborted loads are not forwarded, so the returned promise stays unresolved after
                // an abort instead of failing.
                if (!(ex is OperationAbortedException))
                {
                    BundleLoadFailed.Call(bundleNameNoVariant);
                    assetBundlePromise.ReportFail(ex);
                }
            })
            .Progress((progress) =>
            {
                assetBundlePromise.ReportProgress(progress);
            });
            

            // Immediately available means the resource came from the cacher or from a bundle
            // already in memory. Then the wrapper resolves at once, without waiting for the atlas
            // pass above.
            if (bundleImmediatellyAvailable)
            {
                assetBundlePromise.Dispatch(currentAssetBundleInfo);
            }
            else
            {
                RequestAssetBundleDownload(currentAssetBundleInfo);
            }

            return assetBundlePromise;
        }

        /// <summary>
        /// Once the outcome has FAILED it is no longer INITIAL, so later calls keep returning that
        /// failure until ClearBundleCache replaces the manager.
        /// </summary>
        public IPromise<AssetBundlesMetafileManager> InitializeMetafileManager()
        {
            // Download is started only when the manager is idle and its outcome is still in the
            // INITIAL state. Otherwise the current outcome is returned as it is.
            if (!AssetBundlesMetafileManager.IsBusy && AssetBundlesMetafileManager.Outcome.State == BasePromise.PromiseState.INITIAL)
		    {
			    AssetBundlesMetafileManager.Download();
		    }
		    
            return AssetBundlesMetafileManager.Outcome;
	    }

        
        /// <summary>
        /// A null array fails at once. Otherwise each name is lowercased, stripped of its variant,
        /// and loaded through the single-name overload, and the group's list is dispatched with
        /// progress 1.0. Aborts are swallowed in the manifest and group stages, but a metafile
        /// failure is always forwarded.
        /// </summary>
        public IPromise<List<IAssetBundle>> LoadBundle(string[] assetBundlesNamesNoVariant, bool dependencies, Func<string, string> tag)
        {
            IPromise<List<IAssetBundle>> assetBundlePromise = new Promise<List<IAssetBundle>>();
            if (assetBundlesNamesNoVariant == null)
            {
                Log.Error(this, "LoadBundle can not get a null resource string array");
                assetBundlePromise.ReportFail(new Exception("LoadBundle Method in AssetModel can not get a null resource string Array"));
                return assetBundlePromise;
            }

            InitializeMetafileManager().Then(assetBundlesMetafileManager =>
            {
                LoadManifest().Then(manifestLoaded =>
                    {
		                var LoadBundlePromises = new AssetBundleGroup();
                        for (int i = 0; i < assetBundlesNamesNoVariant.Length; i++)
                        {
                            string assetBundleNameNoVariant = GetBundleWithNoVariant(assetBundlesNamesNoVariant[i].ToLower());
                            // Each entry carries its load promise, the bundle's size from the
                            // metafile manager, and its name.
                            LoadBundlePromises.Add(LoadBundle(assetBundleNameNoVariant, dependencies, tag), GetAssetBundleFileSize(assetBundleNameNoVariant), assetBundleNameNoVariant);
                        }

                        // The group name lists the names as the caller passed them, before
                        // lowercasing and variant stripping.
                        LoadBundlePromises.Name = "Dependencies Group {" + string.Join(",", assetBundlesNamesNoVariant) + "}"; 

                        // Init runs only after every entry is added, and the outcome handlers are
                        // attached after it.
                        LoadBundlePromises.Init();

                        LoadBundlePromises.Outcome.Then((promiseData) =>
                        {
                            AssetBundleInMemoryManager.SetDirty();
                            assetBundlePromise.ReportProgress(1.0f);
                            assetBundlePromise.Dispatch(promiseData);
                        }).Fail(ex =>
                        {
                            if (!(ex is OperationAbortedException))
                            {
                                assetBundlePromise.ReportFail(ex);
                            }
                        }).Progress(assetBundlePromise.ReportProgress);
                    })
                    .Fail(ex =>
                    {
                        if (!(ex is OperationAbortedException))
                        {
                            assetBundlePromise.ReportFail(ex);
                        }
                    })
                    .Progress(progress =>
                    {
                        assetBundlePromise.ReportProgress(progress);
                    });
            }).Fail(ex =>
            {
		        assetBundlePromise.ReportFail(ex);
            });

            return assetBundlePromise;
        }

        /// <summary>
        /// Sets only the bundle on each AtlasInfo that the dependencies asset lists for this
        /// bundle; LoadAllAtlasAsync fills in the atlas object later. Bundles with no entry are
        /// left alone.
        /// </summary>
        private void LinkAtlases(IAssetBundle AssetBundle)
        {

            BundleAtlasInfo bundleAtlasInfo = AssetBundleAtlasDependencies.GetAtlasInfo(AssetBundle.NameNoVariant);

            if (bundleAtlasInfo != null)
            {
                string[] atlasLinkList = bundleAtlasInfo.GetAtlases();
                foreach (string atlasName in atlasLinkList)
                {
                    string tag = atlasName.ToLower();
                    AtlasInfo atlasInfo = _atlasManager.GetATlasInfo(tag);
                    atlasInfo.AssetBundle = AssetBundle;
                }
            }
        }

        /// <summary>
        /// Atlas bundles always load alone, even when dependencies is true. Every other bundle
        /// follows the dependencies flag. The metafile manager, then the manifest, are awaited
        /// before either path runs.
        /// </summary>
        public IPromise<IAssetBundle> LoadBundle(string bundleNameNoVariant, bool dependencies = false, Func<string, string> tag = null)
        {
           AssetBundleInMemoryManager.SetDirty();

	        bundleNameNoVariant = GetBundleWithNoVariant(bundleNameNoVariant);
	        
	        IPromise<IAssetBundle> assetBundlePromise = new Promise<IAssetBundle>();

            InitializeMetafileManager().Then(assetBundlesMetafileManager=>
            {
                LoadManifest().Then(manifestLoaded =>
                {
                    IPromise<IAssetBundle> loader=null;
                    bool IsAAtlasBundle = AssetBundleAtlasDependencies.IsAnAtlasBundle(bundleNameNoVariant);
                    if (dependencies && !IsAAtlasBundle)
                    {
                        loader = LoadBundleWithDependencies(manifestLoaded, bundleNameNoVariant, tag);
                    }
                    else
                    {
                        loader = LoadBundle(manifestLoaded, bundleNameNoVariant, tag);
                    }

                    loader.Then(assetBundleP =>
                    {
                        AssetBundleInMemoryManager.SetDirty();
                        assetBundlePromise.Dispatch(assetBundleP);

                    }).Fail(ex =>
                    {
                        if (!(ex is OperationAbortedException))
                        {
                            assetBundlePromise.ReportFail(ex);
                        }
                    }).Progress(progress =>
                    {
                        assetBundlePromise.ReportProgress(progress);
                    });

                }).Fail(ex =>
                {
                    if (!(ex is OperationAbortedException))
                    {
                        assetBundlePromise.ReportFail(ex);
                    }
                }).Progress(progress =>
                {
                    assetBundlePromise.ReportProgress(progress);
                });
            }).Fail(ex =>
            {
		        assetBundlePromise.ReportFail(ex);
            });

            return assetBundlePromise;
        }

		/// <summary>
		/// Delegates to the config's cache check, passing the metafile manager.
		/// </summary>
		public bool IsBundleDownloadedAndUpdated(string bundleName)
		{
            return AssetBundleConfigInfo.IsBundleCached(bundleName, AssetBundlesMetafileManager);
		}

        /// <summary>
        /// Joins the atlas lists of all the given bundles; duplicates are kept.
        /// </summary>
        string[] GetAtlasesDependencies(IEnumerable<string> bundles)
        {
            List<string> atlasDepdencyList = new List<string>();
            foreach (string bundle in bundles)
            {
                atlasDepdencyList.AddRange(GetAtlasesDependencies(bundle));
            }
            
            return atlasDepdencyList.ToArray();
        }

        /// <summary>
        /// Returns the atlas names linked to the variant-free bundle, or an empty array when it has
        /// no links.
        /// </summary>
        string[] GetAtlasesDependencies(string bundle)
        {
            bundle = GetBundleWithNoVariant(bundle);

            List<string> atlasDepdencyList = new List<string>();
            BundleAtlasLinks bundleAtlasLinks = AssetBundleAtlasDependencies.GetBundleAtlasLinks(bundle);

            if (bundleAtlasLinks != null)
            {
                var dependency = bundleAtlasLinks.GetAllDependencies();
                foreach (string atlasDependency in dependency)
                {
                    var atlasName = atlasDependency;
                    atlasDepdencyList.Add(atlasName);

                }
            }

            return atlasDepdencyList.ToArray();
        }
        
        /// <summary>
        /// Builds or reuses a resource for every dependency and for the requested bundle, waits for
        /// them as one group, then loads the dependencies' atlases before dispatching the requested
        /// bundle.
        /// </summary>
        protected IPromise<IAssetBundle> LoadBundleWithDependencies(IAssetBundleManifest manifestLoaded, string abundleNameNoVariant, Func<string,string> tag)
        {
            abundleNameNoVariant = GetBundleWithNoVariant(abundleNameNoVariant);

             
            IAssetBundle assetBundleRequested = BundleCacher.GetCachedBundle(abundleNameNoVariant);

            IPromise<IAssetBundle> assetBundlePromise = new Promise<IAssetBundle>();
            if (assetBundleRequested != null && assetBundleRequested.Outcome.State == BasePromise.PromiseState.FAILED)
            {
                UnityEngine.Debug.LogWarning("Bundle promise cached is broken "+ abundleNameNoVariant);
                Exception fail = new Exception(String.Format("Failed AssetBundle promise already in cache. Logic error has occured. This should have been removed by now. AssetBundle.Name = {0}", abundleNameNoVariant));
                assetBundlePromise.ReportFail(fail);
            }

            AssetBundleGroup ManifestLoadingGroup = new AssetBundleGroup();

            ManifestLoadingGroup.Name = abundleNameNoVariant + "_dependenciesgroup ";
           
            // The dependency list starts with the bundle itself and also holds linked atlas names,
            // so the bundle is removed to leave only what it needs.
            IList<string> assetDependencies = GetBundleDependencies(abundleNameNoVariant);
            assetDependencies.Remove(abundleNameNoVariant);


            List<IAssetBundle> noCacheBundles = new List<IAssetBundle> ();

            bool newBundlesHaveBeenCreated = false;
            List<string> bundlesToLoadAtlases = new List<string>();
            // Dependencies already in the cacher are reused. New ones that are not immediately
            // available are queued for download later and raise BundleLoadFailed if they fail.
            for (int i = 0; i < assetDependencies.Count; i++)
            {
                var dependentBundleNameNoVariant = GetBundleWithNoVariant(assetDependencies[i].ToLower());
                IAssetBundle cachedAssetBundle = BundleCacher.GetCachedBundle(dependentBundleNameNoVariant);

                if (cachedAssetBundle == null)
                {
                    bool bundleImmediatellyAvailable;
                    cachedAssetBundle = CreateAssetBundleResource(manifestLoaded, dependentBundleNameNoVariant,tag, out bundleImmediatellyAvailable);

                    if (!bundleImmediatellyAvailable)
                    {
                        noCacheBundles.Add(cachedAssetBundle);

                        cachedAssetBundle.Outcome.Fail(ex => BundleLoadFailed.Call(dependentBundleNameNoVariant));
                        newBundlesHaveBeenCreated = true;
                    }                                       
                }
                else if (cachedAssetBundle.Outcome.State == BasePromise.PromiseState.FAILED)
                {
                    UnityEngine.Debug.LogError(">>> How is a failed assetbundle request still in cache?!?!");
                }
                // Every dependency, whether cached or new, is marked for the atlas pass. The
                // requested bundle is not marked, so its atlases are linked only through
                // LinkAtlases.
                bundlesToLoadAtlases.Add(dependentBundleNameNoVariant);
                ManifestLoadingGroup.Add(cachedAssetBundle.Outcome, GetAssetBundleFileSize(dependentBundleNameNoVariant), dependentBundleNameNoVariant);
            }
            
            // The requested bundle is created after its dependencies and added to the group last.
            if (assetBundleRequested == null)
            {
                bool bundleImmediatellyAvailable;
                assetBundleRequested = CreateAssetBundleResource(manifestLoaded, abundleNameNoVariant, tag, out bundleImmediatellyAvailable);

                if (!bundleImmediatellyAvailable)
                {
                    noCacheBundles.Add(assetBundleRequested);

                    assetBundleRequested.Outcome.Fail(ex =>
                    {
                        BundleLoadFailed.Call(abundleNameNoVariant);
                    });

                    newBundlesHaveBeenCreated = true;
                }
            }
           
            ManifestLoadingGroup.Add(assetBundleRequested.Outcome, GetAssetBundleFileSize(abundleNameNoVariant), abundleNameNoVariant);

            // When nothing new needs downloading, the requested bundle's own outcome is returned
            // and the group and atlas pass are skipped. For example, if the bundle and both of its
            // dependencies are already cached, the flag stays false.
            if (!newBundlesHaveBeenCreated)
            {
                return assetBundleRequested.Outcome;
            }
             
            ManifestLoadingGroup.Init();
            
            // Each marked dependency gets an atlas load with weight 1.0 in a ProcessGroup, and the
            // wrapper dispatches the requested bundle once that group completes. The Then handler
            // is attached before Init.
            ManifestLoadingGroup.Outcome.Then((List<IAssetBundle> bundlesResult) =>
            {
                AssetBundleInMemoryManager.SetDirty();

                ProcessGroup atlasesLoadProcessGroup = new ProcessGroup();

                foreach (var bundleResult in bundlesResult)
                {
                    if (bundlesToLoadAtlases.Contains(bundleResult.NameNoVariant))
                    {
                        var p = atlasesLoadProcessGroup.Add(1.0f); // 100% weight of all the group's value
                        LoadAllAtlasAsync(bundleResult)
                        .Then(() => p.OutCome.Dispatch())
                        .Fail(exception => p.OutCome.ReportFail(exception));
                    }  
                    
                }
                
                atlasesLoadProcessGroup.OutCome.Then(() =>
                {
                    assetBundlePromise.Dispatch(assetBundleRequested);
                });

                atlasesLoadProcessGroup.Init();

            }).Fail(ex =>
            {
                if (!(ex is OperationAbortedException))
                {
                    assetBundlePromise.ReportFail(ex);
                }
            }).Progress(progress =>
            {
                assetBundlePromise.ReportProgress(progress);
            });

            // Downloads are requested only after the group and every handler are set up.
            foreach (var assetBundle in noCacheBundles)
            {
                RequestAssetBundleDownload(assetBundle);
            }

            return assetBundlePromise;
        }

        /// <summary>
        /// The size reported by the metafile manager, used as each entry's size in the load groups.
        /// </summary>
        public double GetAssetBundleFileSize(string bundleName)
        {
            return AssetBundlesMetafileManager.GetFileSize(bundleName);
        }
        
        /// <summary>
        /// A null tag from the function becomes "default". For example, with no function passed and
        /// the provider returning null for "shop", "shop" is tagged "default".
        /// </summary>
        private void SetTag(IAssetBundle bundle, Func<string,string> tagFunc)
        { 
            if (tagFunc == null)
            {
                tagFunc = AssetBundleProvider.TryGetTagForBundle;
            }
            var tag = tagFunc(bundle.NameNoVariant) ?? "default";
            _taggingSystem.Add(tag, bundle.NameNoVariant);
        }

        private void AddToCache(IAssetBundle bundle)
        {
            AssetBundleInMemoryManager.SetDirty();
            BundleCacher.AddCache(bundle);
        }


        /// <summary>
        /// Wraps a UnityEngine.AssetBundle that is already loaded, instead of downloading it.
        /// </summary>
        private IAssetBundle CreateAssetBundleResource(UnityEngine.AssetBundle bundle, IAssetBundleManifest manifest)
        {
            AssetBundleInMemoryManager.SetDirty();
            var output = new AssetBundleResourceProxy(bundle,AssetBundleConfigInfo, manifest, _assetDownloadRetryStrategy);          
            return output;
        }

        /// <summary>
        /// Resolves a bundle in this order: the cacher, then the in-memory manager (looked up by
        /// the remapped variant name), then a new download proxy. The first two set the out flag to
        /// true and link atlases right away. A new proxy is cached at once, so later lookups reuse
        /// the pending proxy, and it links atlases when it loads.
        /// </summary>
        private IAssetBundle CreateAssetBundleResource(IAssetBundleManifest manifest, string bundleNameNoVariant, Func<string,string> tagFunc, out bool bundleImmediatellyAvailable)
        {
            AssetBundleInMemoryManager.SetDirty();
         
            IAssetBundle output = BundleCacher.GetCachedBundle(bundleNameNoVariant);

            var isFromCache = false;
            
            // Without a loaded manifest this returns the name unchanged, so the memory lookup then
            // uses the variant-free name.
            var iBundleNameWithVariant = GetBundleWitVariant(bundleNameNoVariant.ToLower());
            
            if (output == null)
            {
                UnityEngine.AssetBundle bundleInMemory;
                if (AssetBundleInMemoryManager.GetFromMemory(iBundleNameWithVariant, out bundleInMemory))
                {
                    output = CreateAssetBundleResource(bundleInMemory, manifest);
                }
            }
            else
            {
                isFromCache = true;
            }


            if (output != null)
            {
                LinkAtlases(output);
                bundleImmediatellyAvailable = true;
                SetTag(output, tagFunc);
                if (!isFromCache)// Dont add back to cache, we already know it's there
                {
                    AddToCache(output);
                }

                return output;
            }
            
            bundleImmediatellyAvailable = false;
            output = new AssetBundleResourceProxy(iBundleNameWithVariant, AssetBundleConfigInfo, manifest, _assetDownloadRetryStrategy);
            SetTag(output, tagFunc);
            AddToCache(output);
            
            output.Outcome.Then(assetBundleLoaded =>
            {
                LinkAtlases(assetBundleLoaded);
            });
            
            return output;
        }

        
        /// <summary>
        /// The cached flag comes from the bundle's own check against the metafile manager, and
        /// embedded status comes from the inventory.
        /// </summary>
        private bool IsCachedOrEmbedded(IAssetBundle bundle, out bool isCached)
        {			
            isCached = bundle.IsCached(_assetBundlesMetafileManager);
			return isCached || AssetBundleInventory.Instance.IsAssetMarkedAsEmbedded(bundle.NameNoVariant);
            
        }


        /// <summary>
        /// Bundles that are neither cached nor embedded go to the scheduler if they are game tile
        /// or collectable bundles, and to the processor queue otherwise. Cached bundles go straight
        /// to DownloadBundle. Embedded bundles that are not cached are queued with Add.
        /// </summary>
        private void RequestAssetBundleDownload(IAssetBundle bundleToDownload)
        {
			bool isCached = false;
		    bool isCachedOrEmbedded = IsCachedOrEmbedded(bundleToDownload, out isCached);
            if (!isCachedOrEmbedded)
            {
                if (BundleInventory.IsGameTileBundle(bundleToDownload.NameNoVariant))
                {
                    this.AssetBundleSchedulerManager.AddBundle(bundleToDownload);
                }
                else if (BundleInventory.IsCollectableBundle(bundleToDownload.NameNoVariant))
                {
                    this.AssetBundleSchedulerManager.AddBundle(bundleToDownload);
                }
                else
                {
                    _assetBundleDownloaderProcessor.Add(bundleToDownload);
                }
            }
            else if (isCached)
            {
                _assetBundleDownloaderProcessor.DownloadBundle(bundleToDownload);
            }
            else
            {
                _assetBundleDownloaderProcessor.Add(bundleToDownload);
            }
        }
        
        /// <summary>
        /// Loads the bundle with its dependencies, then loads the asset synchronously. A null asset
        /// becomes a failure naming the asset, and a load failure is logged with the bundle and
        /// asset path.
        /// </summary>
        public IPromise<T> LoadAsset<T>(AssetBundleInfo assetBundleResourceInfo, Func<string,string> tag) where T : UnityEngine.Object
        {
            Promise<T> promise = new Promise<T>();
            LoadBundle(assetBundleResourceInfo.AssetBundleName, true, tag)
                .Then(assetBundle =>
                {
                    var asset = assetBundle.LoadAsset<T>(assetBundleResourceInfo.AssetName);

                    if (asset != null)
                    {                       
                        promise.Dispatch(asset);
                    }
                    else
                    {
                       promise.ReportFail(new Exception("Asset " + assetBundleResourceInfo.AssetName + " is null"));
                    }

                })
                .Fail(ex =>
                {
                    Log.Warn(this, "LoadAsset<{0}> Failed for asset: {1}", typeof(T), assetBundleResourceInfo.AssetBundleName + "/" + assetBundleResourceInfo.AssetName);
                    promise.ReportFail(ex);
                })
                .Progress(progress => promise.ReportProgress(progress));
            return promise;
        }
        /// <summary>
        /// Like LoadAsset, but the asset load is asynchronous, and its outcome and progress are
        /// forwarded without a null check.
        /// </summary>
        public IPromise<T> LoadAssetAsync<T>(AssetBundleInfo assetBundleResourceInfo, Func<string,string> tag) where T : UnityEngine.Object
        {
            Promise<T> promise = new Promise<T>();
            LoadBundle(assetBundleResourceInfo.AssetBundleName, true, tag)
                .Then(assetBundle =>
                {
                    assetBundle.LoadAssetAsync<T>(assetBundleResourceInfo.AssetName)
                        .Then(asset =>
                        {
                            promise.Dispatch(asset);
                        })
                        .Fail(ex =>
                        {
                            promise.ReportFail(ex);
                        })
                        .Progress((progress) =>
                        {
                            promise.ReportProgress(progress);
                        });

                }).Fail(ex =>
                {
                    promise.ReportFail(ex);
                })
                .Progress(progress =>
                {
                    promise.ReportProgress(progress);
                });
            return promise;
        }

        /// <summary>
        /// Loads the bundle with its dependencies, then asks it to load the scene named by
        /// AssetName with the given additive and async flags.
        /// </summary>
        public IPromise LoadLevel(AssetBundleInfo assetBundleResourceInfo, bool additive, bool asyncronous, Func<string,string> tag)
        {
            AssetBundleInMemoryManager.SetDirty(); 
                         
            Promise promise = new Promise();
            LoadBundle(assetBundleResourceInfo.AssetBundleName, true, tag)
                .Then(assetBundle =>
                {
                    AssetBundleInMemoryManager.SetDirty();
                     
                    assetBundle.LoadLevel(assetBundleResourceInfo.AssetName, additive, asyncronous)
                                       .Then(() =>
                                       {
                                           promise.Dispatch();
                                       })
                                       .Fail(ex =>
                                       {
                                           promise.ReportFail(ex);
                                       })
                                       .Progress(progress => promise.ReportProgress(progress));                           

                }).Fail(ex =>
                {
                    promise.ReportFail(ex);
                })
                .Progress(progress => promise.ReportProgress(progress));
            return promise;
        }
		
        /// <summary>
        /// Returns the cached names outside the dependency closure of the given bundles. For
        /// example, with a, b and c cached and a depending on b, passing [a] returns [c].
        /// </summary>
        public IEnumerable<string> FilterBundlesToKeep(IEnumerable<string> assetBundles)
        {
            IEnumerable<string> allCachedBundles = BundleCacher.CachedBundlesName;

            IEnumerable<string> allDependenciesNeeded = GetBundleDependencies(assetBundles);

            var cachedBundleLeft = allCachedBundles.Except(allDependenciesNeeded);            
            return cachedBundleLeft;
        }

        /// <summary>
        /// Unloads in ascending download priority; see Internal_UnloadBundles.
        /// </summary>
        public void UnloadBundles(IEnumerable<string> assetBundles, bool unloadAllLoadedObject)
        {
            Internal_UnloadBundles(assetBundles, unloadAllLoadedObject);
        }
		
        /// <summary>
        /// Returns the part of the given bundles' dependency closure that nothing else still needs.
        /// For example, with a, b and c cached, a depending on b and c depending on b, passing [a]
        /// gives the closure {a, b}. The bundles left are {c}, which need {c, b}, so only a is
        /// returned. If [a] is also kept, the result is empty.
        /// </summary>
        public IEnumerable<string> FilterBundles(IEnumerable<string> assetBundles, bool unloadAllLoadedObject, IEnumerable<string> bundlesToKeep)
        {
            IEnumerable<string> allDependenciesNeeded = GetBundleDependencies(assetBundles);
            IEnumerable<string> allCachedBundles = BundleCacher.CachedBundlesName;

            var cachedBundleLeft = allCachedBundles.Except(allDependenciesNeeded);
            
            if (bundlesToKeep != null)
            {
                cachedBundleLeft = cachedBundleLeft.Union(GetBundleDependencies(bundlesToKeep));

                // Union already removes duplicates, so Distinct only repeats that rule.
                cachedBundleLeft = cachedBundleLeft.Distinct();
            }

            // The closure of everything that stays, since a kept bundle may depend on something in
            // the requested closure.
            var weNeedThoseBundlesIDidntKnow = GetBundleDependencies(cachedBundleLeft); 
            
            var bundlesToBUnload = allDependenciesNeeded.Except(weNeedThoseBundlesIDidntKnow);

            return bundlesToBUnload;
        }


        public List<string> GetBundleNamesByTag(string tag)
        {
            return _taggingSystem.GetByTag(tag);
        }

        /// <summary>
        /// Tagged names whose bundle is no longer cached are dropped, and the result is
        /// materialized as an array.
        /// </summary>
        public IEnumerable<IAssetBundle> GetCachedBundlesByTag(string tag)
        {
            var bundleNames = GetBundleNamesByTag(tag);
            return bundleNames.Select(BundleCacher.GetCachedBundle).Where(bundle => bundle != null).ToArray();
        }

        /// <summary>
        /// Strips the variant at the last '.', unlike GetBundleWithNoVariant, which cuts at the
        /// first. For example, "a.b.hd" looks up "a.b" here. Unknown names log an error and get -1.
        /// </summary>
        private int GetBundlePriority(string bundleName)
        {
            int index = bundleName.LastIndexOf('.');
            bool hasVariant = index > -1;
            var bundleNameWithNoVariant = hasVariant ? bundleName.Substring(0, index) : bundleName;
            var downloadInfo = BundleInventory.GetItem(bundleNameWithNoVariant);
            if (downloadInfo == null)
            {
                UnityEngine.Debug.LogError("Cannot find download info for noVariantName: " + bundleNameWithNoVariant);
                return -1;
            }
            return downloadInfo.GetDownloadPriority();
        }

        private void Internal_UnloadBundles(IEnumerable<string> assetBundles, bool unloadAllLoadedObject)
        {
            // LINQ OrderBy is ascending and stable, so names with unknown priority (-1) unload
            // first and ties keep their input order.
            var dependencies = assetBundles.OrderBy(GetBundlePriority).ToArray();

            foreach (var dependency in dependencies)
            {
                UnloadBundle(dependency, unloadAllLoadedObject);
            }
        }

        /// <summary>
        /// Unloads every cached bundle, then resets the scheduler, clears all tags and drops the
        /// cache, metafile manager and manifest. The next load therefore downloads the metafiles
        /// and the manifest again. The static remapper stays until a new manifest loads.
        /// </summary>
        public void UnloadAllBundles(bool unloadAllLoadedObject)
        {
            foreach (var assetBundle in BundleCacher.CachedBundles)
            {
                _taggingSystem.Remove(assetBundle.NameNoVariant);
                assetBundle.Unload(unloadAllLoadedObject);
            }

            this.AssetBundleSchedulerManager.Reset();
            _taggingSystem.Clear();
            ClearBundleCache();
        }

        /// <summary>
        /// Nulling the metafile manager field makes the lazy getter build a new one; for non-CDN
        /// configs that also repeats host setup.
        /// </summary>
        private void ClearBundleCache()
        {
            BundleCacher.ClearCache();
			_assetBundlesMetafileManager = null;
            _manifest = null;
            ClearAtlases();
        }

        /// <summary>
        /// Cached bundles have their atlases unlinked, are removed from the scheduler when it
        /// handles them, and are unloaded. Names not in the cacher are looked up in the in-memory
        /// manager instead. Tag and cache entries are removed in both cases.
        /// </summary>
        public void UnloadBundle(string bundleWithNoVariant, bool unloadAllLoadedObject)
        {
            bundleWithNoVariant = GetBundleWithNoVariant(bundleWithNoVariant);
            IAssetBundle assetBundle = BundleCacher.GetCachedBundle(bundleWithNoVariant);
            if (assetBundle != null)
            {
                _atlasManager.UnlinkAtlases(assetBundle);
                if(IsBundleHandledByScheduler(assetBundle))
                {
                    _assetBundleSchedulerManager.RemoveBundle(assetBundle);
                }
                assetBundle.Unload(unloadAllLoadedObject);
            }
            else
            {
                //if bundle doesnt exist in cache, checking if the assetbundle is loaded in memory
                UnityEngine.AssetBundle bundleInMemory;
                if (AssetBundleInMemoryManager.GetFromMemory(bundleWithNoVariant, out bundleInMemory))
                {
                    _atlasManager.UnlinkAtlases(bundleWithNoVariant);
                    // Bundles found only in memory are unloaded with true, which in Unity also
                    // destroys their loaded objects, whatever unloadAllLoadedObject says.
                    bundleInMemory.Unload(true);
                }
            }

            _taggingSystem.Remove(bundleWithNoVariant);  
            
            //removes cached bundles from cache
            BundleCacher.RemoveFromCache(bundleWithNoVariant);
            AssetBundleInMemoryManager.SetDirty();
        }

        public void ClearAtlases()
        {
            _atlasManager.ClearAtlases();
        }

        /// <summary>
        /// Uses the same categories that RequestAssetBundleDownload routes to the scheduler.
        /// </summary>
        private bool IsBundleHandledByScheduler(IAssetBundle bundle)
        {
           return BundleInventory.IsGameTileBundle(bundle.NameNoVariant) || BundleInventory.IsCollectableBundle(bundle.NameNoVariant);
        }
        
        /// <summary>
        /// The result starts with the bundle itself, then its atlas links, then each manifest
        /// dependency walked depth first. For example, bundle "a" with atlas link "atl" and
        /// manifest dependency "b" gives ["a", "atl", "b", ...b's own].
        /// </summary>
        public IList<string> GetBundleDependencies(string assetBundle)
        {
            
            List<string> processed = new List<string>();
            
            GetBundleDependencies(assetBundle, processed);
            return processed;
        }

        /// <summary>
        /// One shared visited list, so a bundle reachable from several inputs appears once.
        /// </summary>
        public IList<string> GetBundleDependencies(IEnumerable<string> assetBundles)
        {
            List<string> processed = new List<string>();

            foreach (var iBundle in assetBundles)
            {
                GetBundleDependencies(iBundle, processed);   
            }

            return processed;
        }
        
        /// <summary>
        /// An atlas name is only added, not walked. If the manifest later lists that same name, the
        /// visited check stops there, and that name's manifest dependencies are not added. This
        /// needs _manifest to be set by LoadManifest first.
        /// </summary>
        public void GetBundleDependencies(string assetBundle, List<string> processed)
        {
            if (processed.Contains(assetBundle))
            {
                return;
            }

            processed.Add(assetBundle);

            var atlasLinks = GetAtlasesDependencies(assetBundle);
            foreach (var atlasLink in atlasLinks)
            {
                if (!processed.Contains(atlasLink))
                {
                    processed.Add(atlasLink);
                }
            }

            var dependencies = _manifest.GetDependencies(assetBundle);
            for (int i = 0; i < dependencies.Length; i++)
            {
                GetBundleDependencies(dependencies[i], processed);
            }

        }
        /// <summary>
        /// Drops every dependency whose text contains any inventory item's lowercase name. For
        /// example, an item "Shop" removes "shop_ui". Entries are collected first and removed after
        /// the loop, so the list does not change while it is scanned.
        /// </summary>
        private string[] FilterDependencies(string[] oldDependencies)
        {
            var assetBundles = this.BundleInventory.Items;
            List<string> newDependencies = new List<string>(oldDependencies);
            List<string> toRemove = new List<string>();
            for (int i = newDependencies.Count-1; i >= 0; i--)
            {
                foreach (var assetBundle in assetBundles)
                {
                    if (newDependencies[i].Contains(assetBundle.Name.ToLower()))
                    {
                        toRemove.Add(newDependencies[i]);
                    }
                }
            }

            for (int i = 0, count = toRemove.Count; i < count; i++)
            {
                newDependencies.Remove(toRemove[i]);
            }

            return newDependencies.ToArray();
        }
		
		/// <summary>
		/// Each download event is forwarded to the scheduler. Adding or removing a handler creates
		/// the scheduler if it does not exist yet.
		/// </summary>
		public event Action<string> OnDownloadStarted
		{
			add { this.AssetBundleSchedulerManager.OnDownloadStarted += value; }
			remove { this.AssetBundleSchedulerManager.OnDownloadStarted -= value; }
		}
        
        public event Action<string> OnDownloadCompleted
        {
            add { this.AssetBundleSchedulerManager.OnDownloadCompleted += value; }
            remove { this.AssetBundleSchedulerManager.OnDownloadCompleted -= value; }
        }
        
        public event Action<string> OnDownloadAborted
        {
            add { this.AssetBundleSchedulerManager.OnDownloadAborted += value; }
            remove { this.AssetBundleSchedulerManager.OnDownloadAborted -= value; }
        }
        
        public event Action<string> OnFailedDownload
        {
            add { this.AssetBundleSchedulerManager.OnDownloadFailed += value; }
            remove { this.AssetBundleSchedulerManager.OnDownloadFailed -= value; }
        }
       
        /// <summary>
        /// Flags are passed through to the scheduler, which decides how they affect scheduling.
        /// </summary>
        public void SetFlag(params AssetBundleScheduleFlags[] setFlag)
        {
            this.AssetBundleSchedulerManager.SetFlag(setFlag);
        }

        public void ClearFlag(params AssetBundleScheduleFlags[] removeFlag)
        {
            this.AssetBundleSchedulerManager.ClearFlag(removeFlag);
        }

        public void ResetScheduler()
        {
            this.AssetBundleSchedulerManager.Reset();
        }			

        /// <summary>
        /// The three SetPriorityOrder overloads target bundle objects, bundle names or a whole
        /// category; restartImmediate is passed through unchanged.
        /// </summary>
        public void SetPriorityOrder(PriorityOrderEnum order, IEnumerable<IAssetBundle> bundles, bool restartImmediate = false)
        {
            this.AssetBundleSchedulerManager.SetPriorityOrder(order, bundles, restartImmediate);           
        }

        public void SetPriorityOrder(PriorityOrderEnum order, IEnumerable<string> bundles, bool restartImmediate = false)
        {
            this.AssetBundleSchedulerManager.SetPriorityOrder(order, bundles, restartImmediate);
        }

        public void SetPriorityOrder(PriorityOrderEnum order, AssetBundleCategory bundleType, bool restartImmediate = false)
        {
            this.AssetBundleSchedulerManager.SetPriorityOrder(order, bundleType, restartImmediate);
        }


        /// <summary>
        /// The three SetPaused overloads pick bundles by name, by category or by object, and
        /// forward to the scheduler.
        /// </summary>
        public void SetPaused(bool value, IEnumerable<string> bundles,bool restartImmediate = false)
        {
            this.AssetBundleSchedulerManager.SetPaused(value, bundles, restartImmediate);
        }

        public void SetPaused(bool value, AssetBundleCategory bundleType, bool restartImmediate = false)
        {
            this.AssetBundleSchedulerManager.SetPaused(value, bundleType, restartImmediate);
        }
        public void SetPaused(bool value, IEnumerable<IAssetBundle> bundles, bool restartImmediate = false)
        {
            this.AssetBundleSchedulerManager.SetPaused(value, bundles, restartImmediate);            
        }

        /// <summary>
        /// Reads the scheduler field directly rather than through the lazy property, and returns
        /// its flag state as text.
        /// </summary>
        public string DebugGetSchedulerFlagsState(bool singleLine=true)
        {
            return _assetBundleSchedulerManager.DebugGetFlagsState(singleLine);
        }

        public string DebugGetSchedulerQueueContent()
        {
            return _assetBundleSchedulerManager.DebugGetQueueContent();
        }
    }
}
