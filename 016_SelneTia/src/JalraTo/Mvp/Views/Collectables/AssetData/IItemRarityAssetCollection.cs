/*
 * Unity assets grouped for item rarity display: locked and unlocked sprites, plus star and
 * particle prefabs.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.AssetData
{
    public interface IItemRarityAssetCollection
    {
        Sprite LockedSprite { get; }
        Sprite UnlockedSprite { get; }
        GameObject StarsPrefab { get; }
        GameObject ParticlesPrefab { get; }
    }
}
