/*
 * Holds one rarity's visuals: a locked sprite, an unlocked sprite, a stars prefab and a particles
 * prefab. All four are set in the constructor and exposed only through getters that satisfy
 * IItemRarityAssetCollection, so nothing here changes them afterwards.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.AssetData
{
    public class ItemRarityAssetCollection : IItemRarityAssetCollection
    {
        private Sprite _lockedSprite;
        private Sprite _unlockedSprite;
        private GameObject _starsPrefab;
        private GameObject _particlesPrefab;

        /// <summary>
        /// Arguments are stored as given with no checks; a null passed in comes straight back from
        /// the matching getter.
        /// </summary>
        public ItemRarityAssetCollection(Sprite lockedSprite, Sprite unlockedSprite, GameObject starsPrefab, GameObject particlesPrefab)
        {
            _lockedSprite = lockedSprite;
            _unlockedSprite = unlockedSprite;
            _starsPrefab = starsPrefab;
            _particlesPrefab = particlesPrefab;
        }

        public Sprite LockedSprite
        {
            get
            {
                return _lockedSprite;
            }
        }
        public Sprite UnlockedSprite
        {
            get
            {
                return _unlockedSprite;
            }
        }
        public GameObject StarsPrefab
        {
            get
            {
                return _starsPrefab;
            }
        }
        public GameObject ParticlesPrefab
        {
            get
            {
                return _particlesPrefab;
            }
        }
    }
}
