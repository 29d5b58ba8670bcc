/*
 * Holds, per platform, a list of entries that each give a name, a signature, a local file name and
 * a server file name. The data is read as JSON from GDKFilesList.bytes under the streaming assets
 * path. ReadConfigFile fetches the file through a FileDownloader and fills Assets only when the
 * download completes, so lookups made before then see an empty or older list. GetAssetInfoByName
 * and GetAssetInfoBySignature first pick the platform entry, then search its array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.Mvp.Models.Assets.Downloader;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Mapper
{
	[Serializable]
	public class EmbeddedGDKInfoDatabase
	{
		/// <summary>
		/// Only ProjectPath uses jsonDirectory; AbsoluteJsonPath is built from
		/// UnityExtensions.StreamingAssetsPath instead.
		/// </summary>
		protected string jsonDirectory = "Assets/StreamingAssets";
		protected string jsonFilename = "GDKFilesList";
		protected string jsonFileExtension = ".bytes";
		
		/// <summary>
		/// Only public fields such as this list are written by ToJson and read by PopulateFromJson;
		/// the protected path fields stay out of the JSON.
		/// </summary>
		public List<GDKPlatformAssetInfoData> Assets = new List<GDKPlatformAssetInfoData>();

		[Serializable]
		public class GDKAssetInfoData
		{
			public string Name;
			public string Signature;
            public string LocalFileName;
            public string ServerFileName;
		
			public GDKAssetInfoData(string name, string signature, string localFileName, string serverFileName)
			{
				Name = name;
				Signature = signature;
                LocalFileName = localFileName;
                ServerFileName = serverFileName;
            }
		}

		[Serializable]
		public class GDKPlatformAssetInfoData
		{
			public string PlatformName;
			public GDKAssetInfoData[] AssetInfoData;

			public GDKPlatformAssetInfoData(string platformName, GDKAssetInfoData[] assetInfoData)
			{
				PlatformName = platformName;
				AssetInfoData = assetInfoData;
			}
		}

		private GDKAssetInfoData[] GetAssetInfoByPlatform(string platform)
		{
			// When several entries share a platform name, only the first one is searched.
			var gdkInfoDataPerPlatform = Assets.Where(x => x.PlatformName == platform).FirstOrDefault();

			if (gdkInfoDataPerPlatform == null)
				return null;

			return gdkInfoDataPerPlatform.AssetInfoData;
		}

		public GDKAssetInfoData GetAssetInfoByName(string platform, string name)
		{
			var gdkInfoData = GetAssetInfoByPlatform(platform);

			// Returns null for an unknown platform, an empty array or no match. When names repeat,
			// the first matching entry wins.
			if (gdkInfoData != null && gdkInfoData.Length > 0)
				return gdkInfoData.Where(x => x.Name == name).FirstOrDefault();

			return null;
		}

		public GDKAssetInfoData GetAssetInfoBySignature(string platform, string signature)
		{
			var gdkInfoData = GetAssetInfoByPlatform(platform);

			if (gdkInfoData != null && gdkInfoData.Length > 0)
				return gdkInfoData.Where(x => x.Signature == signature).FirstOrDefault();

			return null;
		}

		public string AbsoluteJsonPath
		{
			get { return Path.Combine(UnityExtensions.StreamingAssetsPath, jsonFilename + jsonFileExtension); }
		}

		public string ProjectPath
		{
			get { return this.jsonDirectory + "/" + jsonFilename + jsonFileExtension;}
		}

		public string ResourceRelativeJsonPath {
			get { return jsonFilename; } 
		}

		public string FileExtension
		{
			get { return jsonFileExtension; }
		}

        public string FileNameAndExtension
        {
            get { return jsonFilename + jsonFileExtension; }
        }

        public string ToJson()
		{
			var json = JsonUtility.ToJson(this, true);

			return json;
		}

		public void PopulateFromJson(string json)
		{
			JsonUtility.FromJsonOverwrite(json, this);
		}
		
		public void Save()
		{
			File.WriteAllText(AbsoluteJsonPath, ToJson());
		}

        /// <summary>
        /// Returns at once, and Assets changes later inside the Then callback. A failed download is
        /// only logged and leaves Assets as it was.
        /// </summary>
        public void ReadConfigFile()
        {
            IFileDownloader downloader = new FileDownloader();

            downloader.Download(AbsoluteJsonPath, FileContentType.Text)
                .Then((fileDownloader) =>
                {
                    // An empty text is logged as an error but is still passed to PopulateFromJson.
                    if (string.IsNullOrEmpty(fileDownloader.Text))
                        Log.Error(this, $"EmbeddedGDKInfoDatabase::ReadConfigFile > Loaded string is null/empty at path: {AbsoluteJsonPath}");

                    PopulateFromJson(fileDownloader.Text);
                })
                .Fail((ex) =>
                {
                    Log.Error(this, "Got Exception on EmbeddedGDKInfoDatabase::ReadConfigFile Download operation: {0}", ex.Message);
                });
        }
    }
}
