/*
 * Serializable table mapping game symbol types to asset paths, looked up by the first entry whose
 * type matches.
 */
using System.Linq;
using SelneTia.JalraTo.Views;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.JalraTo.Data.GameLoader
{
    [System.Serializable]
    public class GameSymbol
    {
        public GameSymbolType GameSymbolType;
        public string AssetPath;
    }

    [CreateAssetMenu(fileName = "GameSymbolDatabase", menuName = "JalraTo/GameLoader/GameSymbolDatabase", order = 1)]
    public class GameSymbolDatabase : ScriptableObject
    {
        public GameSymbol[] GameSymbols;

        /// <summary>
        /// A miss logs an error and returns false with assetPath set to the empty string, so
        /// callers check the result before using the path.
        /// </summary>
        public bool GetAssetPathForGameSymbolType(GameSymbolType gameSymbolType, out string assetPath)
        {
            assetPath = string.Empty;

            var symbol = GameSymbols.FirstOrDefault(gameSymbol => gameSymbol.GameSymbolType == gameSymbolType);
            if (symbol == null)
            {
                Log.Error(this, $"Cannot find assetPath for LinkType:{gameSymbolType.ToString()}");
                return false;
            }

            assetPath = symbol.AssetPath;
            return true;
        }


    }
}
