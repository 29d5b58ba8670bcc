/*
 * Describes bundle assets: each entry names a bundle, its asset names, their project paths and a
 * CRC, and is loaded from bundleFilesList by the base class's InitFromResource.
 * GetDataFromDictionary builds one entry from a parsed JSON object and tolerates missing keys.
 * IsValid checks each bundle for repeated asset names and logs all of them in one warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Mapper
{
	[Serializable]
	public class BundleAssetsInfoDataBase : AssetsInfoDataBase<BundleAssetsInfoDataBase.BundleAssetInfoData>
	{
		public BundleAssetsInfoDataBase()
		{
            // DO NOT CHANGE THIS VALUES
            // THEY MEANT TO BE THE SAME FOR THIS CLASS
            jsonFilename = "bundleFilesList";
            jsonFileExtension = ".bytes";
		}

		public void Add(string bundleName, string[] assetsName, string[] assetsProjectPath)
		{
			Assets.Add(new BundleAssetInfoData(bundleName, assetsName, assetsProjectPath));
		}
		
		protected override BundleAssetInfoData GetDataFromDictionary(Dictionary<string, object> dict)
		{
			var bundleNameVal = string.Empty;
            
			object val;
			// Missing keys leave the defaults: an empty name, empty arrays and a CRC of 0. Present
			// values of the wrong type throw InvalidCastException.
			dict.TryGetValue("BundleName", out val);
			if (val != null)
				bundleNameVal = (string)val;
            
			var assetsNamesVal = new string[] {};
			dict.TryGetValue("AssetsName", out val);
			if (val != null)
			{
				// Arrays are expected as a List<object> holding strings.
				var list = (List<object>) val;
				assetsNamesVal = new string[list.Count];
				for (var i = 0; i < list.Count; i++)
					assetsNamesVal[i] = (string)list[i];
			}
			
			var assetsPPathVal = new string[] {};
			dict.TryGetValue("AssetsProjectPath", out val);
			if (val != null)
			{
				var list = (List<object>) val;
				assetsPPathVal = new string[list.Count];
				for (var i = 0; i < list.Count; i++)
					assetsPPathVal[i] = (string)list[i];
			}
            
			var crcVal = default(uint);
			dict.TryGetValue("crc", out val);
			if (val != null)
				crcVal = (uint) (long) (val);
            

			var data = new BundleAssetInfoData(bundleNameVal, assetsNamesVal, assetsPPathVal, crcVal);

			return data;
		}
        
		public override bool IsValid()
		{
			var invalidAssets = new List<string[]>();
			// Duplicates are checked only inside one bundle, so the same name in two bundles
			// passes. Example: names {"a","b","a"} in bundle "ui" give one record ("ui","a"),
			// because GroupBy yields each repeated name once.
			foreach (var dataAsset in Assets)
			{
				//search for duplicate names
				var duplicateAssets = dataAsset.AssetsName
					.GroupBy(name => name)
					.Where(nameGroup => nameGroup.Count() > 1);
                
				foreach (var duplicateAsset in duplicateAssets)
				{
					invalidAssets.Add(new[]{dataAsset.BundleName, duplicateAsset.Key});	
				}
			}

			if (invalidAssets.Count > 0)
			{
				//this string only help with debuging but will never be look at my the final user
				var errorMessage = "Error in these object in bundles: \n";
				foreach (var assets in invalidAssets)
				{
					errorMessage += "name " + assets[0] + " " + assets[1] + "\n";
				}
				Log.Warn(this, errorMessage);
				 
			}
			// Returns false when any duplicate was found, after the warning has been logged.
			return invalidAssets.Count == 0;
		}
        
		[Serializable]
		public class BundleAssetInfoData
		{
			public string BundleName;
			public string[] AssetsName;
			public string[] AssetsProjectPath;
            public uint crc;

			public BundleAssetInfoData(string bundleName, string[] assetsName, string[] assetsProjectPath, uint bundleCrc = 0)
			{
				AssetsProjectPath = assetsProjectPath;
				BundleName = bundleName;
				AssetsName = assetsName;
                crc = bundleCrc;
            } 
		}
	}
}
