/*
 * Declares the asset paths an item rarity's UI needs: locked and unlocked frame sprites, plus star
 * and particle prefabs.
 */
using SelneTia.JalraTo.Data.Assets;

namespace SelneTia.JalraTo.Data.Collectables.Items
{
    public interface IItemRarityUIConfiguration : IAssetConfiguration<int>, IAssetUrlCollection
    {
        string LockedFrameSpriteAssetPath { get; }
        string UnlockedFrameSpriteAssetPath { get; }
        string StarsPrefab { get; }
        string ParticlesPrefab { get; }
    }
}
