/*
 * Editor-created box UI database that resolves a tier's sprite by asset id; new entries are
 * created as BoxUITierInfo.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Data.Collectables.Boxes
{
    [CreateAssetMenu(menuName = "SelneTia/Collectables/Data/BoxesUIConfigurationData",
        fileName = "BoxesUIConfigurationData")]
    public class BoxesUIConfigurationData : AbstractBoxConfigurationData<BoxUITierInfo, BoxUIData>
    {
        public Sprite GetBoxTierSprite(int tierAssetId, BoxSpriteType spriteType)
        {
            // For an unknown tier id, the indexer returns null, and the call below then throws.
            BoxUIData boxTier = this[tierAssetId];
            return boxTier.GetSpriteType(spriteType);
        }

        protected override BoxUITierInfo CreateDefaultEntry(int assetId)
        {
            return new BoxUITierInfo(assetId);
        }
    }
}
