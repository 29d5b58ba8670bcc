/*
 * Keeps a list of bundle entries, each pairing a bundle name with parallel arrays of asset names
 * and project paths plus a CRC. Entries come from Add, which leaves the CRC at 0, or from
 * GetDataFromDictionary, which rebuilds one entry from a dictionary of deserialized JSON values
 * and fills any missing key with an empty value. IsValid checks the collected entries for asset
 * names repeated inside one bundle.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.Framework.Mvp.Models.Assets.Mapper
{
	[System.Serializable]
	public class BundleAssetsInfoDataBase : AssetsInfoDataBase<BundleAssetsInfoDataBase.BundleAssetInfoData>
    {
        /// <summary>
        /// Both arrays are stored as given, so nothing here checks that they are non-null or have
        /// equal lengths.
        /// </summary>
        [System.Serializable]
        public class BundleAssetInfoData
        {
			public string BundleName;
			public string[] AssetsName;
            public string[] AssetsProjectPath;
			public UInt32 crc;

			public BundleAssetInfoData(string bundleName, string[] assetsName, string[] assetsProjectPath, UInt32 bundleCrc = 0)
            {
                AssetsProjectPath = assetsProjectPath;
                BundleName = bundleName;
                AssetsName = assetsName;
				crc = bundleCrc;
            }
        }

        public BundleAssetsInfoDataBase()
        {
            jsonFilename = "bundleFilesList";
            jsonFileExtension = ".bytes";
        }

		/// <summary>
		/// The CRC argument is not passed, so entries added here always carry crc 0.
		/// </summary>
		public void Add(string bundleName, string[] assetsName, string[] assetsProjectPath)
        {
            Assets.Add(new BundleAssetInfoData(bundleName, assetsName, assetsProjectPath));
        }

        protected override BundleAssetInfoData GetDataFromDictionary(Dictionary<string, object> dict)
        {
            string bundleName = string.Empty;
            object bundleNameObj = null;
            dict.TryGetValue("BundleName", out bundleNameObj);
            if (bundleNameObj != null)
            {
                bundleName = (string)bundleNameObj;
            }

            string[] assetsName = new string[0];
            object assetsNameObj = null;
            dict.TryGetValue("AssetsName", out assetsNameObj);
            
			if (assetsNameObj != null)
            {
                // The value must be a List<object> whose items are all strings; any other shape
                // makes a cast throw InvalidCastException.
                List<object> assetsnameValue = (List<object>)assetsNameObj;
				assetsName = new string[assetsnameValue.Count];
				for (int i = 0; i < assetsnameValue.Count; i++)
				{
					assetsName[i] = (string)assetsnameValue[i];
				}
            }

            string[] assetsProjectPath = new string[0];
            object assetsProjectPathObj = null;
            dict.TryGetValue("AssetsProjectPath", out assetsProjectPathObj);
			if (assetsProjectPathObj != null)
			{
				List<object> assetsPathValue = (List<object>)assetsProjectPathObj;
				assetsProjectPath = new string[assetsPathValue.Count];
				for (int i = 0; i < assetsPathValue.Count; i++)
				{
					assetsProjectPath[i] = (string)assetsPathValue[i];
				}
			}

			UInt32 crc = 0;
			object dataObj = null;
			dict.TryGetValue ("crc", out dataObj);
			if (dataObj != null)
			{
				// Unboxing needs the exact type, so the value must be boxed as Int64; an int or
				// double throws. In an unchecked context the cast to UInt32 keeps the low 32 bits,
				// so 4294967297 becomes 1.
				crc = (UInt32) (Int64)dataObj;
			}
            BundleAssetInfoData assetInfo = new BundleAssetInfoData(bundleName, assetsName, assetsProjectPath, crc);
            return assetInfo;
        }

        public override bool IsValid()
        {
            List<string[]> badAssetsNames = new List<string[]>();
            foreach (var asset in Assets)
            {
                // Names are grouped within this bundle only. For {"a","b","a"} one group "a" is
                // found and one pair is recorded, but the same name in two different bundles is
                // not flagged. A null AssetsName array makes GroupBy throw.
                var duplicatedName = asset.AssetsName.GroupBy(name => name).Where(nameGroup => nameGroup.Count() > 1);
                foreach (var nameGroup in duplicatedName)
                {
					badAssetsNames.Add(new string[]{ asset.BundleName, nameGroup.Key });
                }
            }

            if (badAssetsNames.Count > 0)
            {
                string toDoc = "Error in these object in bundles: \n";
                foreach (string[] name in badAssetsNames)
                {
					toDoc = toDoc + "name " + name[0] + " " + name[1] + "\n";
                }
				// The report is logged at debug level only; the caller learns of the failure from
				// the false return.
				SelneTia.CyleBex.Core.Logging.Log.Debug(this, toDoc);
            }

            return badAssetsNames.Count == 0;
        }
    }
}
