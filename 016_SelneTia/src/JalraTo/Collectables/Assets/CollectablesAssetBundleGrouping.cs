namespace SelneTia.JalraTo.Collectables.Assets
{
    /// <summary>
    /// Parts of the collectables feature whose bundles are checked and downloaded together.
    /// </summary>
    public enum CollectablesAssetBundleGrouping
    {
        Views,
        Boxes,
        HomeScreen,
        Trading
    }
}
