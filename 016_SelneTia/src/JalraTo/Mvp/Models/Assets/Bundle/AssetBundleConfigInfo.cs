/*
 * Serializable settings for where asset bundles are fetched from, and how their URLs are built.
 * BundleLocation selects the base URL: the server host for CDN and FTP, the local host plus port
 * for LocalServer, or the streaming assets folder for LocalStreaming. GetFullUrl uses the
 * streaming path when the bundle is embedded and its hashes match, and the server URL otherwise.
 * It appends ".bundle" for the streaming, CDN and FTP locations. One shared instance is created
 * lazily through Instance.
 */
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Mvp.Models.Assets.Info;
using SelneTia.JalraTo.Util;
using System.IO;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public class AssetBundleConfigInfo : SerializableData
    {
        public string AssetBundleServerHost = "http://127.0.0.1";
        public int AssetBundlePort = 8000;
        public string AssetBundleLocalHost = "http://127.0.0.1";

        public BundleLocationEnum BundleLocation = BundleLocationEnum.LocalServer;
        public string AssetBundlesOutputPath = "AssetBundles";
        public bool DesktopBundleMode;
        public bool ServerLogging;
        public string AppSlicingRootBundleFolder;

        public bool CacheEnabled = true;
        public AssetBundleDownloaderTypeEnum DownloaderType = AssetBundleDownloaderTypeEnum.WebRequest;

        /// <summary>
        /// Path.Combine of the streaming assets path, "AssetBundles" and the platform name, for
        /// example ending in AssetBundles/Android.
        /// </summary>
        public string AssetBundleLocalStreamingHost
        {
            get
            {
                var result = Path.Combine(Path.Combine(UnityExtensions.StreamingAssetsPath, AssetBundleFolder), PlatformName);
                return result;
            }
        }

        AssetBundleInventory AssetBundleInventory
        {
            get
            {
                return AssetBundleInventory.Instance;
            }
        }

        public string AssetBundleHost
        {
            get
            {
                var result = Path.Combine(AssetBundleServerUrl, PlatformName);

                if (BundleLocation == BundleLocationEnum.LocalStreaming)
                {
                    return AssetBundleLocalStreamingHost;
                }

                return result;
            }
        }

        void LogSupportedFormats()
        {

        }

        /// <summary>
        /// Null on platforms with no mapping, and Path.Combine throws ArgumentNullException on a
        /// null argument.
        /// </summary>
        public string PlatformName { get { return AssetUtility.GetPlatformName(this); } }

        public string AssetBundleServerUrl
        {
            get
            {
                if ((BundleLocation == BundleLocationEnum.CDN) || (BundleLocation == BundleLocationEnum.FTPServer))
                {
                    return AssetBundleServerHost;
                }
                else if (BundleLocation == BundleLocationEnum.LocalServer)
                {
                    return AssetBundleLocalHost + ":" + AssetBundlePort + "/";
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The file name passed to LoadFromFile by Reimport. CreateInstance passes the same type
        /// name.
        /// </summary>
        const string fileName = nameof(AssetBundleConfigInfo);
        protected static AssetBundleConfigInfo _instance;

        public const string AssetBundleFolder = "AssetBundles";
        public const string AssetBundleCDNFolder = AssetBundleFolder + "_CDN";
        public const string AssetBundleExtensionServer = ".bundle";

        public float ProgressUpdateInterval = 0.25f;

        public AssetBundleConfigInfo(string filePath) : base(filePath)
        {
        }

        public AssetBundleConfigInfo()
        {
        }

        public static AssetBundleConfigInfo CreateInstance()
        {
            return new AssetBundleConfigInfo(nameof(AssetBundleConfigInfo));
        }

        public void Reimport()
        {
            LoadFromFile(fileName);
        }

        /// <summary>
        /// Created through CreateInstance on first access. The setter is private, so the shared
        /// instance cannot be replaced from outside.
        /// </summary>
        public static AssetBundleConfigInfo Instance
        {
            get
            {
                if (null == _instance)
                {
                    Instance = AssetBundleConfigInfo.CreateInstance();
                }

                return _instance;
            }

            private set
            {
                _instance = value;
            }
        }

        string LocalStreamingUrl
        {
            get
            {
                return AssetBundleLocalStreamingHost;
            }
        }

        string ServerUrl
        {
            get
            {
                return GetUrl(AssetBundleHost);
            }
        }

        public string GetUrl(string url)
        {
            var cleanUrl = string.Empty;
            int startOfSiteProtocol = url.IndexOf("://");
            if (startOfSiteProtocol < 0)
            {
                cleanUrl = url.Replace("//", "/");
            }
            else
            {
                var protocol = url.Substring(0, startOfSiteProtocol + 3);
                cleanUrl = protocol + url.Substring(startOfSiteProtocol + 3).Replace("//", "/");
            }

            return cleanUrl;
        }

        /// <summary>
        /// Always true for LocalStreaming. Otherwise all three must hold: the inventory has an item
        /// for the name without variant, that item is marked embedded, and the local hash matches
        /// the server hash. A missing item logs a warning and gives false.
        /// </summary>
        public bool IsEmbeddedInAppAndUpToDate(string bundleName, IAssetBundlesMetafileManager assetBundlesMetafileManager)
        {
            if (BundleLocation == BundleLocationEnum.LocalStreaming)
            {
                return true;
            }

            var bundleWithNoVariant = AssetBundleResourceManager.GetBundleWithNoVariant(bundleName);
            var gameTileInfo = AssetBundleInventory.GetItem(bundleWithNoVariant);

            bool isEmbedded = false;
            if (gameTileInfo != null)
            {
                if (gameTileInfo.IsEmbedded)
                {
                    if (assetBundlesMetafileManager.DoesLocalHashMatchServerHash(bundleName))
                    {
                        isEmbedded = true;
                    }
                }
            }
            else
            {
                UnityEngine.Debug.LogWarning("item not found " + bundleName);
            }

            return isEmbedded;
        }

        public string GetAssetBundleNameFromURL(string url)
        {
            string assetBundleName;
            string assetBundleVariant;
            AssetBundleInfo.GetBundleInfoFromURL(url, out assetBundleName, out assetBundleVariant);

            return assetBundleName;
        }

        /// <summary>
        /// Looks up the hash under the name returned for the variant-free name. It then asks
        /// CacheUtility whether that name and hash are cached.
        /// </summary>
        public bool IsBundleCached(string bundleName, IAssetBundlesMetafileManager assetBundlesMetafileManager)
        {
            var nameNoVariant = AssetBundleResourceManager.GetBundleWithNoVariant(bundleName);
            var variant = AssetBundleResourceManager.GetBundleWitVariant(nameNoVariant);
            Hash128 hash = assetBundlesMetafileManager.GetHash(variant);

            bool result = SelneTia.JalraTo.Core.Util.CacheUtility.IsCached(nameNoVariant, hash);

            return result;
        }

        /// <summary>
        /// For example, a CDN bundle that is not embedded is joined to the server URL and gets
        /// ".bundle" appended. A LocalServer bundle is joined the same way but keeps no extension.
        /// </summary>
        public string GetFullUrl(string url, IAssetBundlesMetafileManager assetBundlesMetafileManager, out bool hasToBeDownloadedFromStreamingFolder)
        {
            string assetBundleName = GetAssetBundleNameFromURL(url);
            string fullUrl = string.Empty;

            // The out flag is set first. It reports which base URL the bundle path was joined to.
            hasToBeDownloadedFromStreamingFolder = IsEmbeddedInAppAndUpToDate(assetBundleName, assetBundlesMetafileManager);
            
            if(hasToBeDownloadedFromStreamingFolder)
            {
                fullUrl = Path.Combine(LocalStreamingUrl, url);
            }
            else
            {
                fullUrl = Path.Combine(ServerUrl, url);
            }

            if (BundleLocation == BundleLocationEnum.LocalStreaming 
                || BundleLocation == BundleLocationEnum.CDN
                || BundleLocation == BundleLocationEnum.FTPServer)
            {
                fullUrl = fullUrl + AssetBundleExtensionServer;
            }

            return fullUrl;
        }

        protected override void ResetOmittableValues() { }
    }
}
