/*
 * Represents an asset bundle manifest that downloads and is set up like a bundle, with completion
 * on Outcome. It answers hash, dependency and variant remapping queries by bundle name.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle
{
    public interface IAssetBundleManifest
    {
        IPromise<IAssetBundleManifest> Outcome { get; }

        Hash128 GetAssetBundleHash(string assetBundleName);
        string[] GetAllDependencies(string assetBundleName);
        void SetActiveVariants(string[] variants);
        string RemapVariantName(string assetBundleName);
        void Download(IDownloader downloader);
        void Setup(AssetBundleConfigInfo config);
    }
}
