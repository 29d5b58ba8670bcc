// Stand-in for UnityEngine.Caching, Cache and CachedAssetBundle (Unity engine): the asset bundle cache, kept as files
// <cache path>/<bundle name>/<hash>/__data, first in a cache folder under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct CachedAssetBundle
    {
        private readonly string _name;
        private readonly Hash128 _hash;

        public CachedAssetBundle(string name, Hash128 hash)
        {
            _name = name;
            _hash = hash;
        }

        public string name
        {
            get { return _name; }
        }

        public Hash128 hash
        {
            get { return _hash; }
        }
    }

    public struct Cache
    {
        private readonly string _path;

        internal Cache(string path)
        {
            _path = path;
        }

        public string path
        {
            get { return _path; }
        }

        public bool valid
        {
            get { return _path != null && Directory.Exists(_path); }
        }
    }

    public sealed class Caching
    {
        private const string DataFile = "__data";

        private static readonly List<Cache> _caches = new List<Cache>();
        private static Cache? _currentCacheForWriting;

        /// <summary>
        /// Only stored: Write keeps bundle bytes as given, while Unity, where this setting defaults
        /// to true, recompresses cached bundles to LZ4.
        /// </summary>
        public static bool compressionEnabled { get; set; }

        public static bool ready
        {
            get { return true; }
        }

        private static List<Cache> Caches
        {
            get
            {
                if (_caches.Count == 0)
                {
                    string path = Path.Combine(Application.persistentDataPath, "UnityCache", "Shared");
                    Directory.CreateDirectory(path);
                    _caches.Add(new Cache(path));
                }
                return _caches;
            }
        }

        internal static void Reset()
        {
            _caches.Clear();
            _currentCacheForWriting = null;
        }

        public static int cacheCount
        {
            get { return Caches.Count; }
        }

        public static Cache GetCacheAt(int cacheIndex)
        {
            return Caches[cacheIndex];
        }

        public static Cache AddCache(string cachePath)
        {
            Directory.CreateDirectory(cachePath);
            foreach (Cache cache in Caches)
            {
                if (cache.path == cachePath)
                {
                    return cache;
                }
            }
            Cache added = new Cache(cachePath);
            Caches.Add(added);
            return added;
        }

        public static Cache currentCacheForWriting
        {
            get { return _currentCacheForWriting ?? Caches[0]; }
            set { _currentCacheForWriting = value; }
        }

        public static bool IsVersionCached(CachedAssetBundle cachedBundle)
        {
            return Find(cachedBundle.name, cachedBundle.hash) != null;
        }

        public static bool ClearCachedVersion(string assetBundleName, Hash128 hash)
        {
            bool removed = false;
            foreach (Cache cache in Caches.ToArray())
            {
                removed |= Delete(Path.Combine(cache.path, assetBundleName, hash.ToString()));
            }
            return removed;
        }

        public static bool ClearOtherCachedVersions(string assetBundleName, Hash128 hash)
        {
            foreach (Cache cache in Caches.ToArray())
            {
                string folder = Path.Combine(cache.path, assetBundleName);
                if (!Directory.Exists(folder))
                {
                    continue;
                }
                foreach (string version in Directory.GetDirectories(folder))
                {
                    if (Path.GetFileName(version) != hash.ToString())
                    {
                        Delete(version);
                    }
                }
            }
            return true;
        }

        public static bool ClearAllCachedVersions(string assetBundleName)
        {
            bool removed = false;
            foreach (Cache cache in Caches.ToArray())
            {
                removed |= Delete(Path.Combine(cache.path, assetBundleName));
            }
            return removed;
        }

        /// <summary>
        /// Always returns true here. Unity returns false when a cache is in use and cannot be
        /// cleared.
        /// </summary>
        public static bool ClearCache()
        {
            foreach (Cache cache in Caches.ToArray())
            {
                if (Directory.Exists(cache.path))
                {
                    foreach (string entry in Directory.GetDirectories(cache.path))
                    {
                        Delete(entry);
                    }
                }
            }
            return true;
        }

        public static bool CleanCache()
        {
            return ClearCache();
        }

        private static bool Delete(string folder)
        {
            if (!Directory.Exists(folder))
            {
                return false;
            }
            Directory.Delete(folder, true);
            return true;
        }

        #region The bundle downloads' side

        // The name a bundle is cached under: the last part of its address, without the query.
        internal static string BundleName(string url)
        {
            string path = url ?? string.Empty;
            int query = path.IndexOfAny(new[] { '?', '#' });
            if (query >= 0)
            {
                path = path.Substring(0, query);
            }
            return Path.GetFileName(path.TrimEnd('/'));
        }

        private static string Find(string name, Hash128 hash)
        {
            foreach (Cache cache in Caches)
            {
                string file = Path.Combine(cache.path, name, hash.ToString(), DataFile);
                if (File.Exists(file))
                {
                    return file;
                }
            }
            return null;
        }

        internal static byte[] Read(string name, Hash128 hash)
        {
            string file = Find(name, hash);
            return file == null ? null : File.ReadAllBytes(file);
        }

        internal static void Write(string name, Hash128 hash, byte[] bytes)
        {
            string folder = Path.Combine(currentCacheForWriting.path, name, hash.ToString());
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, DataFile), bytes);
        }

        #endregion
    }
}
