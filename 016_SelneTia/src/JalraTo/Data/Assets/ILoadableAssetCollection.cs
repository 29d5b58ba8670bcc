using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.JalraTo.Data.Assets
{
    /// <summary>
    /// Assets loaded together, kept by path once the load has ended.
    /// </summary>
    public interface ILoadableAssetCollection<T> where T : UnityEngine.Object
    {
        IPromise Outcome { get; }
        IEnumerable<T> Assets { get; }
        IDictionary<string, T> AssetsCache { get; }

        TAssetType GetAsset<TAssetType>(string path) where TAssetType : UnityEngine.Object;
        IPromise LoadAssetCollection();
    }
}
