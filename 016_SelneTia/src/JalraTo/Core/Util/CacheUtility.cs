/*
 * Static helpers over Unity's Caching API for asset bundles: building cache names, checking
 * whether a version is cached, deleting cached bundles, choosing the cache that receives writes,
 * and a one-time wipe of the whole cache. Bundles whose BundleNameInfo category is collectables or
 * gametiles are named category + "**" + bundle name. The delete-by-category method finds them
 * again by looking for that prefix in the bundle directories of every registered cache. URL
 * lookups lower-case the file name and drop ".bundle" onward, so they resolve to the same name as
 * a lookup by bundle name.
 */
using System.Collections;
using System.Collections.Generic;
using SelneTia.JalraTo.Assets;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Utilities;
using UnityEngine;
using System.IO;

namespace SelneTia.JalraTo.Core.Util
{
	public class CacheUtility
	{
		private static string _pathSeparator = "**";
		private static string _cdnExtension = ".bundle";
		
		private const string LegacyCacheCleanedKey = "IsLegacyCacheCleaned";
		private const int DefaultCacheCleanedValue = 0;
		
		/// <summary>
		/// Only these two categories get the prefixed name. Any other category, or none, leaves the
		/// bundle name unchanged.
		/// </summary>
		private static bool IsASupportedCategory(string category)
		{
			if (  category == "collectables"
				||category=="gametiles")
			{
				return true;
			}

			return false;
		}

		private static string PathSeparator
		{
			get { return _pathSeparator; }
		}

		private static string GetTag(string bundleName)
		{
			string tag = bundleName;

			var bundleNameInfo = new BundleNameInfo(bundleName);

			// For bundle "hero" with category "collectables" the tag is "collectables**hero". With
			// category "ui" the tag stays "hero".
			if (!string.IsNullOrEmpty(bundleNameInfo.Category) && IsASupportedCategory(bundleNameInfo.Category))
			{
				tag = bundleNameInfo.Category + PathSeparator + bundleName;
			}

			return tag;
		}

		public static void DeleteCollectables()
		{
			DeleteCachedByCategory("collectables");
		}

		public static void DeleteGameTiles()
		{
			DeleteCachedByCategory("gametiles");
		}

		public static void DeleteAll()
		{
			var paths = GetAllCachePaths;

			foreach(var path in paths)
			{
				Caching.ClearAllCachedVersions(Path.GetFileName(path));
			}
		}

		/// <summary>
		/// Each cache path is expected to hold one directory per cached bundle. The result lists
		/// those directories across all caches, in cache order.
		/// </summary>
		private static List<string> GetAllCachePaths
		{
			get
			{
				var directories = new List<string>();
				var cacheCount = Caching.cacheCount;
				for (int i = 0; i < cacheCount; i++)
				{
					var cache = Caching.GetCacheAt(i);
					var paths = Directory.GetDirectories(cache.path);
					directories.AddRange(paths);

				}

				return directories;
			}
		}
		

		/// <summary>
		/// Matching is a substring test on the full directory path, so key "gametiles" matches any
		/// path that contains "gametiles**". Each subdirectory name must parse as a Hash128 and is
		/// cleared as one version of that bundle. The result is true only if every clear succeeded,
		/// and also true when nothing matched.
		/// </summary>
		public static bool DeleteCachedByCategory(string key)
		{
			var collectablePath = key + PathSeparator;

			var paths = GetAllCachePaths;

			bool success = true;

			foreach (var path in paths)
			{
				if (path.Contains(collectablePath))
				{
					var hashPaths = Directory.GetDirectories(path);
					foreach (var hashPath in hashPaths)
					{
						var bundlename = Path.GetFileName(path);
						var hashDirectory = Path.GetFileName(hashPath);
						var hash = Hash128.Parse(hashDirectory);
						success &= Caching.ClearCachedVersion(bundlename, hash);
					}
				}
			}
				
			return success;
		}

		public static bool ClearOtherCachedVersions(string path, Hash128 hash)
		{
			return Caching.ClearOtherCachedVersions(path, hash);
		}

		public static bool Compressed
		{
			get { return UnityEngine.Caching.compressionEnabled;}
			set { UnityEngine.Caching.compressionEnabled = value; }
		}

		public static bool IsCachedByURL(string url, Hash128 hash)
		{

			var cachedAssetBundle = GetCachedAssetBundleByURL(url, hash);

			var isCached = Caching.IsVersionCached(cachedAssetBundle);

			return isCached;
		}

		public static bool IsCached(string bundleName, Hash128 hash)
		{
			var cachedAssetBundle = GetCachedAssetBundle(bundleName, hash);

			var isCached = Caching.IsVersionCached(cachedAssetBundle);

			return isCached;
		}

		private static string GetCDNSafeName(string name)
		{
			// Cloudflare appends a bunch of extra stuff to the name. We need to remove it to match the name with a cache
			var index = name.IndexOf(_cdnExtension);
			// Everything from the first ".bundle" onward is cut, so "hero.bundle" becomes "hero".
			// A name without it is returned as is.
			if (index != -1)
			{
				name = name.Remove(index);
			}

			return name;
		}

		public static CachedAssetBundle GetCachedAssetBundleByURL(string url, Hash128 hash)
		{
			var name = Path.GetFileName(url).ToLower();
			name = GetCDNSafeName(name);

			return GetCachedAssetBundle(name, hash);
		}

		public static CachedAssetBundle GetCachedAssetBundle(string bundleName, Hash128 hash)
		{
			var tag = GetTag(bundleName);


			var cabs = new CachedAssetBundle(tag, hash);

			return cabs;
		}

		public static void AddCacheAndSetActive(string tag)
		{
			var cache = AddCache(tag);
			
			SetCurrentCacheForWriting(cache);
			
		}

		public static Cache AddCache(string tag)
		{
			var cache = Caching.AddCache(tag);

			return cache;
		}

		public static void SetCurrentCacheForWriting(Cache cache)
		{
			if (cache.valid)
			{
				Caching.currentCacheForWriting = cache;
			}
			else
			{
				UnityEngine.Debug.LogWarning("Cache is not valid " + cache.path);
			}
		}
		
		private static bool IsLegacyCacheCleaned
		{
			get
			{
				return PlayerPrefs.GetInt(LegacyCacheCleanedKey, DefaultCacheCleanedValue) == 1;
			}
			set
			{
				PlayerPrefs.SetInt(LegacyCacheCleanedKey, value? 1:0);
			}
		}

		/// <summary>
		/// Runs once per device, because the PlayerPrefs flag makes later calls resolve at once.
		/// Otherwise the routine runs in the app coroutine group, and the promise resolves only
		/// after the wipe.
		/// </summary>
		public static IPromise CleanLegacyCache()
		{
			var outcome = new Promise();
			if (!IsLegacyCacheCleaned)
			{
				SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(CleanLegacyCacheRoutine(outcome), CoroutineScheduler.CoroutineGroupType.AppGroup);
			}
			else
			{
				outcome.Dispatch();
			}
			return outcome;
		}

		private static IEnumerator CleanLegacyCacheRoutine(Promise outcome)
		{
			// Waits frame by frame until Caching.ready. The flag is set only after ClearCache, so
			// an interrupted run repeats next time.
			while (!Caching.ready)
			{
				yield return 0;
			}
			Caching.ClearCache();
			IsLegacyCacheCleaned = true;
			outcome.Dispatch();
		}
	}
}
