/*
 * Resource counterpart of the bundle mapper: each entry pairs a project path with an asset name,
 * built either through Add or from a dictionary of deserialized JSON values.
 */
using System.Collections.Generic;

namespace SelneTia.Framework.Mvp.Models.Assets.Mapper
{
    [System.Serializable]
    public class ResourceAssetsInfoDataBase : AssetsInfoDataBase<ResourceAssetsInfoDataBase.ResourceAssetInfoData>
    {

        [System.Serializable]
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

        public ResourceAssetsInfoDataBase()
        {
            jsonFilename = "resourceFilesList";
            jsonFileExtension = ".bytes";
        }

        protected override ResourceAssetInfoData GetDataFromDictionary(Dictionary<string, object> dict)
        {
            string path = string.Empty;
            string assetName = string.Empty;

            object assetNameObj = null;
            // TryGetValue resets the out variable to null on a miss, so reusing it for AssetName
            // below cannot carry over the ProjectPath value. Missing keys leave empty strings.
            dict.TryGetValue("ProjectPath", out assetNameObj);
            if (assetNameObj != null)
            {
                path = (string)assetNameObj;
            }

            dict.TryGetValue("AssetName", out assetNameObj);
            if (assetNameObj != null)
            {
                assetName = (string)assetNameObj;
            }

            ResourceAssetInfoData assetInfo = new ResourceAssetInfoData(path, assetName);
            return assetInfo;
        }

		public void Add(string filePath, string assetName)
        {
			Assets.Add(new ResourceAssetInfoData(filePath, assetName));
        }

        /// <summary>
        /// No checks are made, so any entry list, including one with duplicates, counts as valid.
        /// </summary>
        public override bool IsValid()
        {
            return true;
        }
    }
}
