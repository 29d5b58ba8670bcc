/*
 * Keeps an in-memory catalogue of assets keyed by a normalised path, plus a second index from
 * bundle name to the bundle entries it holds. InitResourceAssets and InitBundleAssets fill both
 * from the JSON lists loaded out of Resources. Every entry goes through AddAssetInfo, which
 * normalises the key with GetKeyFromPath and ignores repeats. URL lookups use the same
 * normalisation, and GetAssetResourceInfo registers a bundle entry for any URL it has not seen, so
 * later calls return that same object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Mvp.Models.Assets.Info;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Mapper
{
	public class AssetResourceMapper
	{
		/// <summary>
		/// Keyed by GetKeyFromPath output; the first info added for a key wins and later ones are
		/// dropped.
		/// </summary>
		private Dictionary<string, AssetInfo> _resourcesInfo = new Dictionary<string, AssetInfo>();
		/// <summary>
		/// Only entries whose Type is Bundle are listed here, grouped by their AssetBundleName.
		/// </summary>
		private Dictionary<string, List<AssetBundleInfo>> _resourcesInBundle = new Dictionary<string, List<AssetBundleInfo>>();

		public string[] GetAssetsPathInBundle(string bundle, string[] activeVariant)  
		{
			List<AssetBundleInfo> assetsInBundle;
			if (!_resourcesInBundle.TryGetValue(bundle, out assetsInBundle))
			{
				// The exact bundle name is tried first, and variant names are tried in array order
				// only on a miss; the first hit wins. Example: bundle "ui" with variants
				// {"hd","sd"} tries "ui", then "ui.hd", then "ui.sd". The method returns null when
				// none match.
				for (var i = 0; i < activeVariant.Length; i++)
				{
					var newBundle = bundle + "." + activeVariant[i];
					if (_resourcesInBundle.TryGetValue(newBundle, out assetsInBundle))
						break;
				}
			}
			
			if (assetsInBundle != null)
				return assetsInBundle.Select(x => x.Key).ToArray();
			
			return null;
		}

		public void AddAssetInfo(string path, AssetInfo info)
		{
			var key = GetKeyFromPath(path);
			if(_resourcesInfo.ContainsKey(key))
				return;

			_resourcesInfo.Add(key, info);
			switch (info.Type)
			{
				case AssetInfo.AssetType.Bundle:
					// The cast assumes that an info of type Bundle is an AssetBundleInfo; any
					// other class here throws InvalidCastException.
					var assetInfo = (AssetBundleInfo) info;
					List<AssetBundleInfo> assets;
					if (!_resourcesInBundle.TryGetValue(assetInfo.AssetBundleName, out assets))
					{
						assets = new List<AssetBundleInfo>();
						_resourcesInBundle.Add(assetInfo.AssetBundleName, assets);
					}
					assets.Add(assetInfo);
					break;
				default:
					break;
			}
		}

		public string[] BundleNames
		{
			get
			{
				var names = new List<string>();
				if (_resourcesInBundle != null)
				{
					foreach (var bundle in _resourcesInBundle.Keys)
					{
						names.Add(bundle);
                            
					}
				}
				return names.ToArray();
			}
		}

		public void InitResourceAssets()
		{
			var dataBase = new ResourceAssetsInfoDataBase();
			dataBase.InitFromResource();
			for (var i = 0; i < dataBase.Assets.Count; i++)
			{
				var data = dataBase.Assets[i];
				AddAssetInfo(data.AssetName, new AssetResourcesInfo(data.AssetName, data.AssetName));
			}
		}

		public void InitBundleAssets()
		{
			var dataBase = new BundleAssetsInfoDataBase();
			dataBase.InitFromResource();
			for (var i = 0; i < dataBase.Assets.Count; i++)
			{
				var data = dataBase.Assets[i];
				for (var j = 0; j < data.AssetsName.Length; j++)
				{
					var name = data.AssetsName[j];
					var info = new AssetBundleInfo(data.BundleName, name);
					// AddAssetInfo normalises info.Key again, so two names in a bundle that differ
					// only in case or slash style collapse into one entry.
					AddAssetInfo(info.Key, info);
				}
			}
		}

		public string GetKeyFromPath(string path)
		{
			// Example: UI/Icons\Star becomes UI_Icons\Star after the first pass, then
			// UI_Icons_Star after the backslash pass, and finally ui_icons_star after
			// lower-casing.
			var replaceWhat = new string[] { "/", "//", "\\"};
			var replaceWith = new string[] { "_", "_", "_"};
			
			
			var newPath = path; 
			for (var i = 0; i < replaceWhat.Length; i++)
			{
				newPath = newPath.Replace(replaceWhat[i], replaceWith[i]);
			}
			
			return newPath.ToLower();
		}

		
		public bool AssetExsists(string url)
		{

			var path = GetKeyFromPath(url);
			return _resourcesInfo.ContainsKey(path);
		}
		
		public AssetInfo GetAssetResourceInfo(string url)
		{
			
			
			AssetInfo info;
			var path = GetKeyFromPath(url);
			
			var hasAssetResourceInfo = _resourcesInfo.TryGetValue(path, out info);

			if (hasAssetResourceInfo)
				return _resourcesInfo[path];

			// Unknown URLs are treated as bundle assets and cached, so repeat lookups return the
			// stored object instead of a new one.
			info = new AssetBundleInfo(url);
			AddAssetInfo(url, info);

			return info;
		}
	}
}
