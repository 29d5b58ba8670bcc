/*
 * Serializable pairing of a sprite sheet name, used as the lookup key, with its tile prefabs.
 */
namespace SelneTia.JalraTo.Data.Tile
{
    using System;
    using UnityEngine;

    [Serializable]
    public class GameTileCustomData
    {
        #region Public

        public string SpriteSheetName;
        
        public GameTileInfo GameTileInfo;

        #endregion
    } 
}
