/*
 * Groups asset bundles into default, game tile and collectable categories, with fixed values.
 */
namespace SelneTia.JalraTo.DataStrutures
{
    public enum AssetBundleCategory
    {
        Default = 0,
        GameTile = 1,
        Collectable = 2
    }
}
