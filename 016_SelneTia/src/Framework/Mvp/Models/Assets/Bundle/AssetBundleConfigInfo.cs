/*
 * Holds serializable settings for loading asset bundles: the output path, caching, which
 * downloader to use, the resources folder, server logging, the progress update interval and
 * bandwidth values. The public constructor passes a file path to SerializableData, and a protected
 * parameterless constructor is also provided.
 */
using System;
using SelneTia.CyleBex.Integration.Downloader;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle
{
    public class AssetBundleConfigInfo : SerializableData
    {
        public enum AssetBundleDownloaderType
        {
            CoreTechDownloader,
            ExperimentalNetwork,
            WWW
        }

        public string AssetBundlesOutputPath;
        public bool CacheEnabled;
        public AssetBundleDownloaderType DownloaderType;

        public string ResourcesBaseFolder;
        public bool ServerLogging;
        public float ProgressUpdateInterval;

        /// <summary>
        /// Undefined is -1, so the remaining values count from zero: Modem56k is 0 and Hd is 4.
        /// </summary>
        public enum BandwidthSpeed
        {
            Undefined = -1,
            Modem56k,
            ISDN,
            ADSL,
            Fiber,
            Hd
        }

        private BandwidthSpeed _assetBundleServerBandwidthSpeed;

        /// <summary>
        /// Starts as Undefined until it is set.
        /// </summary>
        public BandwidthSpeed SimulationBandwidthSpeed = BandwidthSpeed.Undefined;
        public BandwidthSpeed assetBundleServerBandwidthSpeed
        {
            get
            {
                return _assetBundleServerBandwidthSpeed;
            }
            set
            {
                _assetBundleServerBandwidthSpeed = value;
            }
        }

        public AssetBundleConfigInfo(String filePath) : base(filePath)
        {
        }

        protected AssetBundleConfigInfo()
        {
        }
    }
}
