/*
 * Stands in for an asset bundle by creating an AssetBundleResource and forwarding each
 * IAssetBundle member to it. It also holds the manifest the bundle was resolved against. That
 * manifest supplies the bundle's hash on demand, maps variant names and tells whether the bundle
 * has dependencies.
 */
using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle
{
	public class AssetBundleResourceProxy : IAssetBundle
	{
		private IAssetBundleManifest _manifest;
		private IAssetBundle _assetBundle;

		public AssetBundleResourceProxy(){}
		public AssetBundleResourceProxy(string name, AssetBundleConfigInfo assetBundleConfigInfo, AssetBundleNetworkInfo assetBundleNetwork, IAssetBundleManifest manifest)
		{
			_manifest = manifest;
			// The base URL is read now. manifest.GetAssetBundleHash is passed as a delegate, so
			// the hash is looked up only when the download reads HashValue.
			_assetBundle = new AssetBundleResource(name, assetBundleNetwork.AssetBundlebaseURL, manifest.GetAssetBundleHash);
		}

		public IPromise<IAssetBundle> Outcome
		{
			get { return _assetBundle.Outcome; }
		}

		public IAssetBundleManifest Manifestcontainer
		{
			get
			{
				return _manifest;
			}
			set
			{
				this._manifest = value;
			}
		}

		public void Setup(AssetBundleConfigInfo config)
		{
			_assetBundle.Setup(config);
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			_assetBundle.Unload(unloadAllLoadedObjects);
		}

		/// <summary>
		/// True only when a manifest is set and it lists at least one dependency for this bundle's
		/// name.
		/// </summary>
		protected bool HasDependencies
		{
			get
			{
				if (_manifest == null)
				{
					return false;
				}
				string[] dependencies = _manifest.GetAllDependencies(_assetBundle.Name);

				if (dependencies.Length == 0)
				{
					return false;
				}

				return true;
			}
		}

		public string RemapVariantName(string name)
		{
			return _manifest.RemapVariantName(name);
		}

		public Hash128 HashValue
		{
			get { return _assetBundle.HashValue; }
		}
        
		public string Name
		{
			get { return _assetBundle.Name; }
		}

		public string[] GetAllAssetNames()
		{
			return _assetBundle.GetAllAssetNames();
		}

		public IPromise<T> LoadAssetAsync<T>(string assetName) where T : UnityEngine.Object
		{
			return _assetBundle.LoadAssetAsync<T>(assetName);
		}

		public IPromise<T> LoadAsset<T>(string assetName) where T : UnityEngine.Object
		{
			return _assetBundle.LoadAsset<T>(assetName);
		}

		/// <summary>
		/// With the defaults, a plain call replaces the current scene and loads it asynchronously.
		/// </summary>
		public IPromise LoadLevel(string levelName, bool additive = false, bool asyncronous = true)
		{
			return _assetBundle.LoadLevel(levelName, additive, asyncronous);
		}
		public void Download(IDownloader downloader, bool cache)
		{
			_assetBundle.Download(downloader, cache);
		}
	}
}
