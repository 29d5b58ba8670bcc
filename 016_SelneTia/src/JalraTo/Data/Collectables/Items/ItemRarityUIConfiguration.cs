/*
 * One rarity's UI assets: two frame sprite paths, stars and particles prefab paths, and an exit
 * box effect path, keyed by rarity. It splits its paths into sprite and other lists for mixed
 * loading, and each list is built lazily and cached in a non-serialized array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalraTo.Data.Editor.Serializable;
using SelneTia.JalraTo.Core.Data;
using SelneTia.JalraTo.Data.Assets;
using SelneTia.JalraTo.Fx;
using UnityEngine;

namespace SelneTia.JalraTo.Data.Collectables.Items
{
    [Serializable]
    public class ItemRarityUIConfiguration : IMixedAssetUrlCollection, IItemRarityUIConfiguration
    {
        [BundledAssetPath(typeof (Sprite))]
        [SerializeField]
        private string _unlockedFrameSpriteAssetPath;

        [BundledAssetPath(typeof (Sprite))]
        [SerializeField]
        private string _lockedFrameSpriteAssetPath;
        
        [BundledAssetPath(typeof (GameObject))]
        [SerializeField]
        private string _starsPrefab;

        [BundledAssetPath(typeof (GameObject))]
        [SerializeField]
        private string _particlesPrefab;

        [BundledAssetPath(typeof (FXTranslation))]
        [SerializeField]
        private string _exitBoxFX;

        /// <summary>
        /// Serialized rarity, 1 unless set in the inspector; KeyId returns it.
        /// </summary>
        [SerializeField]
        private int _rarity = 1;

        /// <summary>
        /// NonSerialized keeps these caches out of saved data, so they are null after
        /// deserialization and are rebuilt on first read.
        /// </summary>
        [NonSerialized]
        private string[] _assetsPaths;

        [NonSerialized]
        private string[] _spriteAssetPaths;

        [NonSerialized]
        private string[] _otherAssetPaths;

        public IEnumerable<string> AssetPaths
        {
            get
            {
                if (_assetsPaths == null)
                {
                    // Other paths come before sprite paths, giving the order: stars, exit FX,
                    // locked frame, unlocked frame.
                    _assetsPaths = OtherAssetPaths.Concat(SpriteAssetPaths).ToArray();
                }

                return _assetsPaths;
            }
        }

        public IEnumerable<string> OtherAssetPaths
        {
            get
            {
                if (_otherAssetPaths == null)
                {
                    // Holds only the stars prefab and the exit FX; the particles prefab path
                    // appears in none of the path lists.
                    _otherAssetPaths = new[] { _starsPrefab, _exitBoxFX };
                }

                return _otherAssetPaths;
            }
        }

        public IEnumerable<string> SpriteAssetPaths
        {
            get
            {
                if (_spriteAssetPaths == null)
                {
                    // Locked frame first, then unlocked.
                    _spriteAssetPaths = new[] { _lockedFrameSpriteAssetPath, _unlockedFrameSpriteAssetPath };
                }

                return _spriteAssetPaths;
            }
        }

        public int KeyId
        {
            get { return _rarity; }
        }
        
        public string LockedFrameSpriteAssetPath => _lockedFrameSpriteAssetPath;

        public string UnlockedFrameSpriteAssetPath => _unlockedFrameSpriteAssetPath;

        public string StarsPrefab => _starsPrefab;

        public string ParticlesPrefab => _particlesPrefab;

        public string ExitBoxFx => _exitBoxFX;
    }
}
