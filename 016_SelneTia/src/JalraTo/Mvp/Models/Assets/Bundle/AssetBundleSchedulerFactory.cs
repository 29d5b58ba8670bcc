/*
 * Builds the scheduler that the manager drives, choosing a debug subclass or the plain scheduler
 * and handing both the same cacher, downloader, metafile manager and config. The choice is made on
 * each Create call from the application configuration, not when the factory is built.
 */
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle.Debugging;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.Framework.Mvp.Models.Application.Impl;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public class AssetBundleSchedulerFactory
    {
        private readonly AssetBundleCacher _assetBundleCacher;
        private readonly IDownloader _downloaderComponent;
        private readonly IAssetBundlesMetafileManager _assetBundlesMetafileManager;
        private readonly AssetBundleConfigInfo _assetBundleConfigInfo;

        public AssetBundleSchedulerFactory(AssetBundleCacher assetBundleCacher, IDownloader downloaderComponent, IAssetBundlesMetafileManager assetBundlesMetafileManager, AssetBundleConfigInfo assetBundleConfigInfo)
        {
            _assetBundleCacher = assetBundleCacher;
            _downloaderComponent = downloaderComponent;
            _assetBundlesMetafileManager = assetBundlesMetafileManager;
            _assetBundleConfigInfo = assetBundleConfigInfo;
        }

        /// <summary>
        /// Read live from the shared configuration, so two Create calls can return different types
        /// if the setting changes between them.
        /// </summary>
        private bool IsDebug
        {
            get { return ApplicationConfigurationStorage.Instance.DebugConsoleEnabled; }
        }


        /// <summary>
        /// With the debug console on, this returns the subclass that can simulate failures.
        /// </summary>
        public IAssetBundleScheduler Create()
        {
            if (IsDebug)
            {
                return new DebugAssetBundleScheduler(_assetBundleCacher, _downloaderComponent, _assetBundlesMetafileManager, _assetBundleConfigInfo);
            }

            return new AssetBundleScheduler(_assetBundleCacher, _downloaderComponent, _assetBundlesMetafileManager, _assetBundleConfigInfo);

        }


    }
}
