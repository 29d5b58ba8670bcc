/*
 * Wraps one asset bundle behind promises. Download fetches it, using the metafile manager and an
 * option to cache; Outcome is a promise typed to the bundle itself. Assets then load synchronously
 * or through promises, and scenes load through LoadLevel. IsCached and GetAllAssetNames answer
 * queries, and Unload, DownloadCancel and DisposeRequest release it.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using UnityEngine.SceneManagement;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public interface IAssetBundle
    {
        IPromise<IAssetBundle> Outcome { get; }
        string Name { get; }// name with variant
        string NameNoVariant { get; }
        string Variant { get; }

        IPromise<T> LoadAssetAsync<T>(string assetName) where T : UnityEngine.Object;
        IPromise<T[]> LoadAllAssetsAsync<T>() where T : UnityEngine.Object;

        T[] LoadAllAssets<T>() where T : UnityEngine.Object;
        T LoadAsset<T>(string assetName) where T : UnityEngine.Object;
        IPromise LoadLevel(string levelName, bool additive, bool asyncronous);

        string[] GetAllAssetNames();

        void Unload(bool unloadAllLoadedObjects);

        /// <summary>
        /// In Unity a streamed-scene bundle holds scenes, which load through LoadLevel and not
        /// through the asset loading calls.
        /// </summary>
        bool IsStreamedSceneAssetBundle { get; }

        bool IsCached(IAssetBundlesMetafileManager _assetBundlesMetafileManager);

        void Download(IDownloader downloader, IAssetBundlesMetafileManager _assetBundlesMetafileManager, bool cache);
        void DownloadCancel();

        void DisposeRequest();
    }
}
