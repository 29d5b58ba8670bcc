/*
 * Holds the host, local host and base URL settings that asset bundle download addresses are built
 * from, plus a CDN switch. On Init, a host written as the streaming key is replaced by the local
 * streaming-assets folder. SetBaseAssetBundleURL derives the per-platform base URL from a root
 * URL.
 */
using System;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle
{
	public class AssetBundleNetworkInfo : SerializableData
	{
		public string AssetBundlePort;
		public string AssetBundleHost;
		public string AssetBundlebaseURL;

		public string AssetBundleLocalHost;

		public bool UseBundleFromCDN = true;
		protected static AssetBundleNetworkInfo _instance;

		public AssetBundleNetworkInfo(string filePath) : base(filePath)
		{
		}

		protected AssetBundleNetworkInfo()
		{
		}

		protected override void Init()
		{
			CheckSpecialKey();
		}

		public string GetStreamingKey()
		{
			return "[streamingPath]" + GetStreamingBundleFolder();
		}

		public string GetStreamingBundleFolder()
		{
			return "AssetBundles";
		}

		public void CheckSpecialKey()
		{
			// A host equal to "[streamingPath]AssetBundles" becomes
			// Application.streamingAssetsPath + "/AssetBundles".
			if (AssetBundleHost.CompareTo(GetStreamingKey()) == 0)
			{
				AssetBundleHost = UnityEngine.Application.streamingAssetsPath + "/" + GetStreamingBundleFolder();
			}
		}

		public static AssetBundleNetworkInfo Instance
		{
			get
			{
				// The shared instance is created on first read, with the type name as the
				// constructor argument.
				if (_instance == null)
				{
					Instance = new AssetBundleNetworkInfo(typeof(AssetBundleNetworkInfo).Name);
				}

				return _instance;
			}
			protected set
			{
				_instance = value;
			}
		}
		
		public void SetBaseAssetBundleURL(string url)
		{
			AssetBundlebaseURL = url + AssetUtility.GetPlatformName() + "/";
		}
	}
}
