/*
 * Reads two optional string settings for asset bundles from a JSON object; each property is
 * assigned only when its key exists.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts
{
    internal class AssetsConfiguration : IAssetsConfiguration, IJSonReadable
    {
        public void Read(IJSonObject input)
        {
            // An absent key leaves the property unchanged, which is null on a fresh instance.
            if (input.Contains("unity_asset_bundles_root"))
            {
                AssetBundleRoot = input["unity_asset_bundles_root"].StringValue;
            }

            if (input.Contains("override_asset_bundle"))
            {
                OverrideAssetBundle = input["override_asset_bundle"].StringValue;
            }
        }

        public string AssetBundleRoot { get; private set; }
        public string OverrideAssetBundle { get; private set; }
    }
}
