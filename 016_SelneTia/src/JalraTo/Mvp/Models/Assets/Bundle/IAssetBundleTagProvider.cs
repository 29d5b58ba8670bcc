/*
 * Looks up a tag for a bundle name given without its variant.
 */
namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public interface IAssetBundleTagProvider
    {
        string TryGetTagForBundle(string bundleNameNoVariant);
    }
}
