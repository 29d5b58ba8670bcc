/*
 * Serializable table mapping game family types to asset paths, with a lookup that returns the path
 * of the first matching entry.
 */
using System.Linq;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.JalraTo.Data.GameLoader
{
    [System.Serializable]
    public class GameLoaderFamily
    {
        public GameFamilyType GameFamilyType;
        public string AssetPath;
    }

    [CreateAssetMenu(fileName = "GameLoaderFamilyDatabase", menuName = "JalraTo/GameLoader/GameLoaderFamilyDatabase", order = 1)]
    public class GameLoaderFamilyDatabase : ScriptableObject
    {
        public GameLoaderFamily[] GameLoaderFamily;

        /// <summary>
        /// On a miss it logs an error, returns false and leaves assetPath as the empty string; a
        /// null array throws instead.
        /// </summary>
        public bool GetAssetPathForGameFamilyType(GameFamilyType linkType, out string assetPath)
        {
            assetPath = string.Empty;
            
            var gameSymbol = GameLoaderFamily.FirstOrDefault(gameLoaderSymbol => gameLoaderSymbol.GameFamilyType == linkType);
            if (gameSymbol == null)
            {
                Log.Error(this, $"Cannot find assetPath for GameFamilyType:{linkType.ToString()}");
                return false;
            }

            assetPath = gameSymbol.AssetPath;
            return true;
        }


    }
}
