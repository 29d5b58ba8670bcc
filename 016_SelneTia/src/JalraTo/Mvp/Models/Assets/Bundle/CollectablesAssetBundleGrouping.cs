namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    /// <summary>
    /// The sets of collectables bundles that are checked and downloaded together.
    /// </summary>
    public enum CollectablesAssetBundleGrouping
    {
        Views,
        HomeScreen,
        Boxes,
        Trading
    }
}
