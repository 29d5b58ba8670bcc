/*
 * Fetches bundle metadata from the server and streaming URLs passed to Setup, then answers hash,
 * hash match and file size queries for each bundle; IsBusy and Outcome track the download.
 */
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    public interface IAssetBundlesMetafileManager
    {
        bool IsBusy { get; }

        IPromise<AssetBundlesMetafileManager> Outcome { get; }
        bool DoesLocalHashMatchServerHash(string bundleName);
        Hash128 GetHash(string bundleName);
        void Setup(string serverUrl, string streamingUrl);
        void Download();
        double GetFileSize(string bundleName);
    }
}
