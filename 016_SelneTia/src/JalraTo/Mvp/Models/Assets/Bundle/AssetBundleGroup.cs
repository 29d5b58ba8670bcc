
/*
 * A promise group specialised to asset bundle handles.
 */
namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public class AssetBundleGroup : PromiseGroup<IAssetBundle>
    {
    }
}
