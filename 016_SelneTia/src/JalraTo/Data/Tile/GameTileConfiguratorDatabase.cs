/*
 * Holds per-game tile configuration as a scriptable asset and answers two lookups: tile data for a
 * game, and a footer prefab for a footer kind. Tile lookup tries a case-insensitive match of the
 * custom ID against each entry's sprite sheet name. It then tries an exact match against the
 * topper's enum name, and finally falls back to DefaultData. Footer lookup is delegated to one
 * serialized FootersCustomData, which maps each footer value to its own prefab field.
 */
using System;
using System.Linq;
using SelneTia.JalraTo.Data.Tile;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;
using UnityEngine.Serialization;

namespace SelneTia.JalraTo.Data.Tile
{
    /// <summary>
    /// Holds one prefab per footer kind. Each field is set in the inspector and may be left
    /// unassigned.
    /// </summary>
    [Serializable]
    public class FootersCustomData
    {
        [SerializeField]
        private GameObject _featured;
        [SerializeField]
        private GameObject _mostPopular;
        [SerializeField]
        private GameObject _missionGame;
        [SerializeField]
        private GameObject _socialMachine;
        [SerializeField]
        private GameObject _timeLimited;
        [SerializeField]
        private GameObject _vipExclusive;

        public GameObject GetFooterPrefab(GameFooter footer)
        {
            switch (footer)
            {
                case GameFooter.Featured:
                    return _featured;
                case GameFooter.MostPopular:
                    return _mostPopular;
                case GameFooter.MissionGame:
                    return _missionGame;
                case GameFooter.SocialMachine:
                    return _socialMachine;
                case GameFooter.TimeLimited:
                    return _timeLimited;
                case GameFooter.VipExclusive:
                    return _vipExclusive;
                // Any footer value outside the six handled cases yields null, so callers must cope
                // with a missing prefab.
                default:
                    return null;
            }
        }
    }

}

namespace SelneTia.JalraTo.Data.Tile
{
    using UnityEngine.Assertions;
    using Core.Extensions.CSharp;

    [CreateAssetMenu(fileName = "GameTileConfiguratorDatabase",
                     menuName = "JalraTo/Tile/GameTileConfiguratorDatabase", order = 1)]
    public class GameTileConfiguratorDatabase : ScriptableObject
    {
        #region Public

        public GameTileCustomData[] GameTileCustomDataInfos;

        public GameTileCustomData DefaultData;

        [SerializeField]
        private FootersCustomData _defaultFooterData;

        [SerializeField]
        private GameTileCustomMaterials _customMaterials;
        
        public GameTileCustomMaterials CustomMaterials { get { return _customMaterials; } }
        
        #endregion

        #region Instance

        /// <summary>
        /// Builds, for a given ID, a predicate that compares lowercased names. A null customID or
        /// an entry with a null SpriteSheetName throws when the predicate runs.
        /// </summary>
        private static Func<string, Func<GameTileCustomData, bool>> _predicateSpriteSheetName = (s =>
            arg => arg.SpriteSheetName.ToLower() == s.ToLower());

        /// <summary>
        /// Never returns null unless DefaultData itself is unassigned. An ID match takes priority
        /// over a topper match, so an entry named after the custom ID wins even if another entry
        /// matches the topper.
        /// </summary>
        public GameTileCustomData GetTileInfo(string customID, GameTopper topper)
        {
            var result = GameTileCustomDataInfos.FirstOrDefault(_predicateSpriteSheetName(customID));
            if (result == null)
            {
                // This second pass is case-sensitive. A sheet name must equal the topper's enum
                // name exactly to match, unlike the first pass.
                result = GameTileCustomDataInfos.Where(x => x.SpriteSheetName == topper.ToString())
                    .FirstOrDefault();
            }
            if (result == null)
            {
                return DefaultData;
            }
            return result;
        }

        /// <summary>
        /// Every game shares the same footer set, because there is only one FootersCustomData on
        /// the asset.
        /// </summary>
        public GameObject GetFooterPrefab(GameFooter footer)
        {
            return _defaultFooterData.GetFooterPrefab(footer);
        }
        #endregion
    }
}
