/*
 * Wraps the array of per-bundle entries read from a metafiles JSON document and answers lookups by
 * bundle name. GetFileSize builds on GetAssetBundleMetafileInformation, and CloneWithChangedHashes
 * produces a copy in which selected entries carry a blank hash.
 */
using System;
using System.Linq;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    [Serializable]
    public class AssetBundlesMetafileInformation
    {
        public const string FileName = "Metafiles.json";
        public const string QAUpdateFileName = "Metafiles1.json";
        public const string ManifestExtension = ".manifest";
        public const string ManifestExtensionFilter = "*" + ManifestExtension;

        public AssetBundleMetafileInformation[] BundleInfos;
        public static AssetBundlesMetafileInformation CreateFromJson(string json)
        {
            return JsonUtility.FromJson<AssetBundlesMetafileInformation>(json);
        }
        public double GetFileSize(string bundleName)
        {
            AssetBundleMetafileInformation metafileInformation = GetAssetBundleMetafileInformation(bundleName);
            // A bundle with no entry reports a size of 1, not 0.
            double fileSize = 1;
            if (metafileInformation != null)
            {
                fileSize = metafileInformation.FileSize;
            }
            return fileSize;
        }

        public override string ToString()
        {
            return JsonUtility.ToJson(this, true);
        }
        public AssetBundleMetafileInformation GetAssetBundleMetafileInformation(string bundleName)
        {
            // A null or empty array gives null; with duplicate names the first entry wins.
            if (BundleInfos != null && BundleInfos.Length > 0)
            {
                AssetBundleMetafileInformation assetBundleMetafileInformation = BundleInfos.Where(x => x.BundleName == bundleName).FirstOrDefault();
                return assetBundleMetafileInformation;
            }
            return null;
        }

        public AssetBundlesMetafileInformation CloneWithChangedHashes(Func<string, bool> filter = null)
        {
            //WARNING: do not handle this object through these methods unless it is new or being thrown away entirely on the next frame. Performance allocation hit and life cycle issues.
            AssetBundlesMetafileInformation result = new AssetBundlesMetafileInformation();
            // BundleInfos must be non-null here, or reading Length throws.
            result.BundleInfos = new AssetBundleMetafileInformation[this.BundleInfos.Length];
            // Copies references only; entries whose hash changes are copied before being altered below.
            this.BundleInfos.CopyTo(result.BundleInfos, 0);

            // String form of a default Hash128, shared by every altered entry.
            string newBlankHash = new Hash128() { }.ToString();
            for(int i = 0; i < result.BundleInfos.Length; i++)
            {
                AssetBundleMetafileInformation asset = result.BundleInfos[i];
                // A null filter blanks every entry.
                if (filter == null || filter(asset.BundleName))
                {
                    // The JSON round trip makes a separate copy, so the source entry keeps its
                    // hash. Because the private cache fields are not serialized, the copy's
                    // Hash128 is parsed from the new text.
                    asset = JsonUtility.FromJson<AssetBundleMetafileInformation>(JsonUtility.ToJson(asset));
                    asset.Hash = newBlankHash;
                    result.BundleInfos[i] = asset;
                }
            }
            return result;
        }
    }
}
