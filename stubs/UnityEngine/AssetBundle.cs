// Stand-in for UnityEngine.AssetBundle, AssetBundleRequest, AssetBundleCreateRequest and AssetBundleManifest (Unity engine):
// plain bundles. A bundle is opened from a file or from downloaded bytes: its name, then the names of the assets it holds, one a
// line; an asset it holds loads as a blank asset of the type asked (a silent AudioClip ...), its manifest asset as a manifest
// of the bundles the manifest bundle names after its own name (those with a variant, "name.hd"), an asset the player registered
// for the bundle (Engine.AddBundleAsset: a prefab) as that asset, and anything else as none. As in Unity, a bundle of the same
// name cannot be open twice.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> _open = new List<AssetBundle>();
        private static readonly Dictionary<string, Object> _registered = new Dictionary<string, Object>();

        private byte[] _bytes;
        private string[] _assets;

        internal static AssetBundle Open(string name, byte[] bytes)
        {
            foreach (AssetBundle open in _open)
            {
                if (open.name == name)
                {
                    Debug.LogError(string.Format("The AssetBundle '{0}' can't be loaded because another AssetBundle with the same files is already loaded.", name));
                    return null;
                }
            }
            AssetBundle bundle = new AssetBundle();
            bundle.name = name;
            bundle._bytes = bytes;
            bundle._assets = System.Text.Encoding.UTF8.GetString(bytes).Split('\n');
            _open.Add(bundle);
            return bundle;
        }

        internal static void Reset()
        {
            _open.Clear();
            _registered.Clear();
        }

        // The asset a bundle of that name (its file name without ".bundle") holds under that name.
        internal static void Register(string bundle, string name, Object asset)
        {
            _registered[bundle + "/" + name] = asset;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            return File.Exists(path) ? Open(Path.GetFileName(path), File.ReadAllBytes(path)) : null;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundleCreateRequest request = new AssetBundleCreateRequest();
            request._assetBundle = LoadFromFile(path);
            request.Complete();
            return request;
        }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles()
        {
            return _open.ToArray();
        }

        public bool isStreamedSceneAssetBundle
        {
            get { return false; }
        }

        public string[] GetAllAssetNames()
        {
            return new string[0];
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        public Object LoadAsset(string name, Type type)
        {
            if (name == "AssetBundleManifest" && type.IsAssignableFrom(typeof(AssetBundleManifest)))
            {
                AssetBundleManifest manifest = new AssetBundleManifest();
                manifest.name = name;
                manifest._bundles = _assets;
                return manifest;
            }
            // The bundle is known by the name its bytes carry, whatever file the cache keeps it in.
            Object registered;
            _registered.TryGetValue(_assets[0] + "/" + name, out registered);
            if (registered != null && type.IsInstanceOfType(registered))
            {
                return registered;
            }
            if (Array.IndexOf(_assets, name, 1) > 0 && !type.IsAbstract && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
            {
                Object asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            return null;
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            AssetBundleRequest request = new AssetBundleRequest();
            request._asset = LoadAsset(name, typeof(T));
            request._allAssets = request._asset == null ? new Object[0] : new[] { request._asset };
            request.Complete();
            return request;
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return new T[0];
        }

        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object
        {
            AssetBundleRequest request = new AssetBundleRequest();
            request._allAssets = new Object[0];
            request.Complete();
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            _open.Remove(this);
            _bytes = null;
            _destroyed = true;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object _asset;
        internal Object[] _allAssets;

        public Object asset
        {
            get { return _asset; }
        }

        public Object[] allAssets
        {
            get { return _allAssets; }
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle _assetBundle;

        public AssetBundle assetBundle
        {
            get { return _assetBundle; }
        }
    }

    public class AssetBundleManifest : Object
    {
        internal string[] _bundles = new string[0];

        public string[] GetAllAssetBundlesWithVariant()
        {
            return Array.FindAll(_bundles, bundle => bundle.Contains("."));
        }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            return new Hash128();
        }

        public string[] GetAllDependencies(string assetBundleName)
        {
            return new string[0];
        }
    }
}
