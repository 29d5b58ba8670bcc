/*
 * Extracts a downloaded game zip into its raw folder when three conditions hold: the zip exists,
 * its signature matches the one recorded in the persistent store, and the validator file from an
 * earlier extraction is absent. In any other case the method returns an already dispatched
 * promise, except for full storage, which fails. Extraction runs through the shared file manager
 * and logs disk usage once it completes.
 */
using System.IO;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.PersistentStore;
using SelneTia.Framework.Promises.Impl;

namespace SelneTia.Framework.Mvp.Models.Game.Service.Impl
{
    public class UnzipAssetService : Model, IUnzipAssetService
    {
        public UnzipAssetService() { }

        public IPromise UnzipAsset(IGameZipAsset asset)
        {
            if(IsDownloaded(asset) && IsLatest(asset) && !IsUnzipped(asset))
            {
                if (DiskUtility.Instance.IsOutOfSpace)
                {
                    Promise outcomePromise = new Promise();
                    outcomePromise.ReportFail(new AssetException(GameAssetError.DeviceStorageFull));
                    return outcomePromise;
                }

                return UnzipAssetInternal(asset);
            }

            Promise alreadyUnzippedPromise = new Promise();
            alreadyUnzippedPromise.Dispatch();
            return alreadyUnzippedPromise;
        }

        private IPromise UnzipAssetInternal(IGameZipAsset asset)
        {
            // Disk usage is logged only after extraction resolves, under the event name
            // "file_extraction_complete".
            var extractAssetsPromise = CoreTechContext.FileManager.Extract(asset.LocalZipUrl, asset.LocalRawUrl, true)
                .Then(() => 
                    CoreTechContext.AnalyticsEvents.LogApplicationDiskUsage("file_extraction_complete")
                );

            return new PromiseWrapper(extractAssetsPromise);
        }

        private bool IsDownloaded(IGameZipAsset asset)
        {
            return File.Exists(asset.LocalZipUrl);
        }

        private bool IsUnzipped(IGameZipAsset asset)
        {
            // Presence of the validator file is taken to mean the asset was already extracted.
            return File.Exists(asset.LocalRawValidatorUrl);
        }

        private bool IsLatest(IGameZipAsset asset)
        {
            string existingAssetSignature = string.Empty;
            // A missing key, as left by a failed download, counts as not latest, so extraction is
            // skipped.
            if(!this.Get<IPersistentStoreModel>().GetValueWithKey(asset.Name, out existingAssetSignature))
            {
                return false;
            }

            return string.Equals(existingAssetSignature, asset.Signature);
        }
    }
}
