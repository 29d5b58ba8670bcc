/*
 * Represents one Unity asset bundle. It downloads through a given downloader, is set up from
 * config, and exposes its completion as the Outcome promise. Assets and levels load as promises,
 * and the bundle can be unloaded.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle
{
    public interface IAssetBundle
    {
        IPromise<IAssetBundle> Outcome { get; }
        Hash128 HashValue { get; }
        string Name { get; }
        IPromise<T> LoadAssetAsync<T>(string assetName) where T : Object;
        IPromise<T> LoadAsset<T>(string assetName) where T : Object;
        /// <summary>
        /// The additive and asyncronous flags choose how the level loads; the result is a promise
        /// either way.
        /// </summary>
        IPromise LoadLevel(string levelName, bool additive, bool asyncronous);
        string[] GetAllAssetNames();
        void Unload(bool unloadAllLoadedObjects);
        void Download(IDownloader downloader, bool cache);
        void Setup(AssetBundleConfigInfo config);
    }
}
