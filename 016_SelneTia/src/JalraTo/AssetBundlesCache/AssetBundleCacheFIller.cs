/*
 * Keeps a JSON-saved list of asset bundle URLs with their hashes and downloads each one so that
 * Unity's hash-keyed bundle cache gets filled. Entries are added with Add, written with SaveToFile
 * and read back with ReadFromFile. Process then starts one coroutine per entry through the shared
 * scheduler. Each download resolves a promise whose Finally step removes the entry by URL, so the
 * list shrinks as downloads end, whether they succeed or fail.
 */
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace SelneTia.JalraTo.AssetBundlesCache
{
    using Debug = UnityEngine.Debug;
    [Serializable]
    public class AssetBundleCacheFiller
    {
        public const string TempFolderName = "TempBundleLocation";
        [Serializable]
        public class AssetBundleInfo
        {
            public string Name;
            public string Path;
            public string HashString;

            public AssetBundleInfo(string name, string path, Hash128 hash)
            {
                Name = name;
                Path = path;
                Hash = hash;
            }

            public Hash128 Hash
            {
                get { return Hash128.Parse(HashString); }
                set { HashString = value.ToString(); }
            }
        }

        [SerializeField]
        private List<AssetBundleInfo> _assetinfo = new List<AssetBundleInfo>();

        public static string BundlePath
        {
            get
            {
                // Drops the last path segment of the data folder: /proj/Assets becomes /proj, so
                // the result is /proj/AssetBundles/TempBundleLocation.
                var projectRoot = Application.dataPath.Substring(0, Application.dataPath.LastIndexOf('/'));
                var projectAssetBundlesRoot = Path.Combine(projectRoot, "AssetBundles");
                return Path.Combine(projectAssetBundlesRoot, TempFolderName);
            }
        }

        public static string FilePath
        {
            get { return Path.Combine(BundlePath, "data.json"); }
        }

        public static AssetBundleCacheFiller ReadFromFile()
        {
            // File.ReadAllText throws when data.json or its folder is missing.
            var json = File.ReadAllText(FilePath);
            return JsonUtility.FromJson<AssetBundleCacheFiller>(json);
        }

        public void SaveToFile()
        {
            var json = JsonUtility.ToJson(this, true);
            // The TempBundleLocation folder must already exist, or WriteAllText throws.
            File.WriteAllText(FilePath, json);
        }

        public void Reset()
        {
            _assetinfo.Clear();
        }

        public void Process()
        {
            // Downloads run through coroutines, and entries are removed from the completion
            // callbacks below.
            foreach (var item in _assetinfo)
            {
                DownloadAssetBundle(item.Path, item.Hash);
            }
        }

        public void Add(string name, string path, Hash128 hash)
        {
            var info = new AssetBundleInfo(name, path, hash);
            _assetinfo.Add(info);
        }

        private void RemoveFromList(string url)
        {
            // string.Compare without options is culture-sensitive. Only the first matching entry
            // is removed, so a duplicated URL needs one completion per copy.
            var item = _assetinfo.Where(data => string.Compare(data.Path, url) == 0).FirstOrDefault();
            if (item != null)
            {
                _assetinfo.Remove(item);
            }
        }

        private void CheckCompleted(string path)
        {
            RemoveFromList(path);
            // Logs once the last entry has been removed.
            if (_assetinfo.Count > 0) return;
            Debug.Log("delete the temp folder");
        }

        

        private void DownloadAssetBundle(string url, Hash128 hash)
        {
            var webRequestPromise = new Promise<AssetBundle>();
            SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(LoadBundleWithWebRequest(url, hash, webRequestPromise), CoroutineScheduler.CoroutineGroupType.Download);

            webRequestPromise
                .Then(bundle =>
                {
                    // Unload(true) also releases any assets loaded from the bundle; the download
                    // itself is what fills the cache.
                    bundle.Unload(true);
                })
                .Fail(ex =>
                {
                })
                .Finally(() => {
                    // Runs after both success and failure, so a failed download still leaves the
                    // list.
                    CheckCompleted(url);
                });
        }

        private IEnumerator LoadBundleWithWWW(string path, Hash128 hash, IPromise<AssetBundle> promise)
        {
            // LoadFromCacheOrDownload takes the cached copy when its hash matches, and otherwise
            // downloads and caches it.
            WWW bundleRequest = WWW.LoadFromCacheOrDownload(path, hash);
            yield return bundleRequest;

            yield return null;
            if (!string.IsNullOrEmpty(bundleRequest.error))
            {
                promise.ReportFail(new Exception(string.Format("AssetBundle download from [{0}] failed with error: '{1}'", path, bundleRequest.error)));
                yield break;
            }

            var bundle = bundleRequest.assetBundle;
            if (bundle != null)
            {
                promise.Dispatch(bundle);
            }
            else
            {
                promise.ReportFail(new Exception(string.Format("AssetBundle is null: '{0}'", path)));
            }
        }

        private IEnumerator LoadBundleWithWebRequest(string path, Hash128 hash, IPromise<AssetBundle> promise)
        {
            // Passing the hash makes the request use Unity's bundle cache in the same way.
            UnityWebRequest loader = UnityWebRequest.GetAssetBundle(path, hash);
            loader.Send();

            yield return loader;
            YieldInstruction _waitForEndOfFrameYieldInstruction = new WaitForEndOfFrame();
            // Reports progress once per end of frame until the request is done or hits a network
            // error.
            do
            {
                promise.ReportProgress(loader.downloadProgress);
                yield return _waitForEndOfFrameYieldInstruction;
            }
            while (loader != null && !loader.isDone && !loader.isNetworkError);
            if (loader.isNetworkError)
            {
                promise.ReportFail(new Exception(string.Format("AssetBundle download from [{0}] failed with error: '{1}'", path, loader.error)));
            }

            Debug.Log(string.Format("AssetBundle is done: '{0}'", path));
            // The bundle comes from the download handler; a null bundle fails the promise.
            DownloadHandlerAssetBundle bubdleHandler = loader.downloadHandler as DownloadHandlerAssetBundle;
            if (bubdleHandler != null)
            {
                AssetBundle bundle = bubdleHandler.assetBundle;
                if (bundle != null)
                {
                    promise.Dispatch(bundle);
                }
                else
                {
                    promise.ReportFail(new Exception(string.Format("AssetBundle is null: '{0}'", path)));
                }
            }
        }
    }

}
