/*
 * Bundle manifest fetched by Download that gives each bundle's dependencies and the bundle names
 * with variants; SetActiveVariants sets the variants that RemapVariantName works from for a name
 * given without one.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public interface IAssetBundleManifest
    {
        IPromise<IAssetBundleManifest> Outcome { get; }

        string[] GetDependencies(string bundleNameNoVariant);

        string[] GetAllAssetBundlesWithVariant();


        void SetActiveVariants(string[] variants);
        string RemapVariantName(string bundleNameNoVariant);

        void Download(IDownloader downloader, IAssetBundlesMetafileManager assetBundlesMetafileManager);
    }
}
