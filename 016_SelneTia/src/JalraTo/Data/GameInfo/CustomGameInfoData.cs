/*
 * Serializable per-game info blocks: a base holding a jackpot buttons frame sprite, one subclass
 * adding a spritesheet name and another adding a jackpot display type, plus a generic pairing of a
 * game category with a value.
 */
using SelneTia.Framework.Utilities;
using SelneTia.CyleBex.DataContracts;


using UnityEngine;
using UnityEngine.Serialization;

namespace SelneTia.JalraTo.Data.GameInfo
{
    [System.Serializable]
    public class CustomGameInfoData
    {
        /// <summary>
        /// Keeps values saved under the earlier field name when the asset is loaded.
        /// </summary>
        [FormerlySerializedAs("JackpotButtonsFrameSprite")]
        [SerializeField]
        private Sprite _jackpotButtonsFrameSprite;

        public Sprite JackpotButtonsFrameSprite => _jackpotButtonsFrameSprite;
    }

    [System.Serializable]
    public class GameCustomGameInfoData : CustomGameInfoData
    {
        [FormerlySerializedAs("SpriteSheetName")]
        [SerializeField]
        private string _spriteSheetName;

        public string SpriteSheetName => _spriteSheetName;
    }

    [System.Serializable]
    public class JackpotDisplayCustomGameInfoData : CustomGameInfoData
    {
        [SerializeField]
        private JackpotDisplayType _jackpotDisplayType;

        public JackpotDisplayType DisplayType => _jackpotDisplayType;
    }

    /// <summary>
    /// Abstract, so a concrete subclass fixes T.
    /// </summary>
    public abstract class GameCategoryObject<T>
    {
        [SerializeField]
        private GameCategory _gameCategory;

        [SerializeField]
        private T _value;

        public GameCategory GameCategory => _gameCategory;
        public T Value => _value;
    }
}
