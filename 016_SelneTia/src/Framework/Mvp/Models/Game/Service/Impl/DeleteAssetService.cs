/*
 * Removes a game asset's local files according to what is on disk and what is in the persistent
 * store. DeleteAsset treats a downloaded zip as stale when the store holds no signature under the
 * asset's name, or holds a different one. It then deletes the zip, its store key and the unpacked
 * files. It also clears the unpacked files whenever the validator file is missing. The returned
 * promise is already resolved, because all of this file work runs synchronously before the promise
 * is made.
 */
using SelneTia.CyleBex.Core.Promises;
using System.IO;
using SelneTia.Framework.Mvp.Models.PersistentStore;
namespace SelneTia.Framework.Mvp.Models.Game.Service.Impl
{
    public class DeleteAssetService : SelneTia.Framework.Mvp.Model, IDeleteAssetService
    {
        public IPromise DeleteAsset(SelneTia.Framework.Mvp.Models.Game.Data.IGameZipAsset asset)
        {
            if (IsDownloaded(asset) && !IsLatest(asset))
            {
                DeleteZipAsset(asset);
                DeleteRawAsset(asset);
            }
            // Example: a zip whose stored signature matches, but whose validator file is missing,
            // keeps its zip and has only its unpacked folder emptied.
            if (!IsUnzipped(asset))
            {
                DeleteRawAsset(asset);
            }

            Promise deletePromise = new Promise();
            deletePromise.Dispatch();
            return deletePromise;
        }

        public void DeleteZipAsset(SelneTia.Framework.Mvp.Models.Game.Data.IGameZipAsset asset)
        {
            if(File.Exists(asset.LocalZipUrl))
            {
                File.Delete(asset.LocalZipUrl);
            }

            // The store key is removed even if the zip file was already gone, so IsLatest then
            // returns false for this asset.
            Get<IPersistentStoreModel>().RemoveKey(asset.Name);
        }

        public void DeleteRawAsset(SelneTia.Framework.Mvp.Models.Game.Data.IGameZipAsset asset)
        {
            // Only this asset's validator file and the contents of its own unpacked folder are
            // deleted; the folder itself is kept, a missing one is left alone, and other packages
            // in the type folder are kept.
            if(File.Exists(asset.LocalRawValidatorUrl))
            {
                File.Delete(asset.LocalRawValidatorUrl);
            }
            var directory = new DirectoryInfo(asset.LocalRawUrl);
            if (!directory.Exists)
            {
                return;
            }
            
            foreach (FileInfo file in directory.GetFiles())
            {
                file.Delete();
            }
            foreach (DirectoryInfo subDirectory in directory.GetDirectories())
            {
                subDirectory.Delete(true);
            }
        }

        bool IsDownloaded(SelneTia.Framework.Mvp.Models.Game.Data.IGameZipAsset asset)
        {
            return File.Exists(asset.LocalZipUrl);
        }

        bool IsUnzipped(SelneTia.Framework.Mvp.Models.Game.Data.IGameZipAsset asset)
        {
            return File.Exists(asset.LocalRawValidatorUrl);
        }

        bool IsLatest(SelneTia.Framework.Mvp.Models.Game.Data.IGameZipAsset asset)
        {
            var dataStoreSignature = string.Empty;
            if (!Get<IPersistentStoreModel>().GetValueWithKey(asset.Name, out dataStoreSignature))
            {
                return false;
            }
            // string.Equals compares ordinally, so the two signatures must match exactly,
            // including case.
            return string.Equals(dataStoreSignature, asset.Signature);
        }
    }
}
