/*
 * Lists the assets loaded from Resources, each with a project path and an asset name, read from
 * resourceFilesList by the base class. GetDataFromDictionary builds one entry from a parsed JSON
 * object, and IsValid accepts any content.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Mapper
{
	[Serializable]
	public class ResourceAssetsInfoDataBase : AssetsInfoDataBase<ResourceAssetsInfoDataBase.ResourceAssetInfoData>
	{

		public ResourceAssetsInfoDataBase()
		{
			// DO NOT CHANGE THIS VALUES
            // THEY MEANT TO BE THE SAME FOR THIS CLASS
            jsonFilename = "resourceFilesList";
			jsonFileExtension = ".bytes";
		}

		protected override ResourceAssetInfoData GetDataFromDictionary(Dictionary<string, object> dict)
		{
			var prjPathVal = string.Empty;
			var assetNameVal = string.Empty;
			
			object val;
			// Missing keys leave empty strings; a value that is not a string throws
			// InvalidCastException.
			dict.TryGetValue("ProjectPath", out val);
			if (val != null)
				prjPathVal = (string)val;
            
			dict.TryGetValue("AssetName", out val);
			if (val != null)
				assetNameVal = (string)val;
			
			var data = new ResourceAssetInfoData(prjPathVal, assetNameVal);
			
			return data;
		}

		public void Add(string filePath, string assetName)
		{
			// No duplicate check is made here; AssetResourceMapper later keeps only the first
			// entry for a repeated key.
			Assets.Add(new ResourceAssetInfoData(filePath, assetName));
		}

		public override bool IsValid()
		{
			return true;
		}

		[Serializable]
		public class ResourceAssetInfoData
		{
			public string ProjectPath;
			public string AssetName;

			public ResourceAssetInfoData(string prjFilePath, string assetName)
			{
				ProjectPath = prjFilePath;
				AssetName = assetName;
			}
		}
	}
}
