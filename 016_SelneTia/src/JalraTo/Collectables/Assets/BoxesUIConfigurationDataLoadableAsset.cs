/*
 * Points the generic loadable-asset base at a fixed path for the boxes UI configuration data,
 * which it exposes through the overridden AssetPath property.
 */
namespace SelneTia.JalraTo.Collectables.Assets
{
    using SelneTia.JalraTo.Data.Assets;
    using SelneTia.JalraTo.Data.Collectables.Boxes;

    public sealed class BoxesUIConfigurationDataLoadableAsset : LoadableAsset<BoxesUIConfigurationData>
    {
        private const string BoxesUIConfigurationDataBundlePath = "collectables_embedded/BoxesUIConfigurationData";

        protected override string AssetPath
        {
            get { return BoxesUIConfigurationDataBundlePath; }
        }
    }
}
