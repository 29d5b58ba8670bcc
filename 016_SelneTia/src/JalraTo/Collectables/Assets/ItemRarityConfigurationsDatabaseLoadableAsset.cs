/*
 * Points a loadable asset for the item rarity configuration database at a fixed path inside the
 * collectables_shared bundle.
 */
using SelneTia.JalraTo.Data.Assets;
using SelneTia.JalraTo.Data.Collectables.Items;

namespace SelneTia.JalraTo.Collectables.Assets
{
    public sealed class ItemRarityConfigurationsDatabaseLoadableAsset : LoadableAsset<ItemRarityConfigurationDatabase>
    {
        private const string ItemRarityConfigurationsPath = "collectables_shared/ItemRarityConfigurationDatabase";

        public ItemRarityConfigurationsDatabaseLoadableAsset()
        {
        }

        protected override string AssetPath
        {
            get { return ItemRarityConfigurationsPath; }
        }
    }
}
