/*
 * Describes one game tile asset bundle being downloaded. The constructor copies the bundle and
 * sprite sheet names from the download info. It then builds a comma-separated list of game ids by
 * scanning the game model's configurations for that sprite sheet. The ids are required, so
 * construction throws rather than producing a tile with no games. IsDownloaded starts false and is
 * set by the collection's SetDownloadGameTile.
 */
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Mvp.Models.Game;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    public class DownloadGameTile : IDownloadGameTile
    {
        #region Private Variables

        private readonly ICashmanGameModel _gameModel;
        private readonly string _bundleName;
        private readonly string _spriteSheetName;
        private readonly string _gameIds;

        #endregion

        #region Constructors
        public DownloadGameTile(ICashmanGameModel gameModel, AssetBundleDownloadInfo info)
        {
            if (ReferenceEquals(null, gameModel))
            {
                throw new ArgumentException("DownloadTileAnalytics - Argument gameModel cannot be null", "gameModel");
            }
            // _gameModel and _spriteSheetName must be assigned before GetGameIdsForAssetBundle
            // runs, because it reads the game list and is passed the SpriteSheetName property.
            _gameModel = gameModel;
            _bundleName = info.Name;
            _spriteSheetName = info.GameSpriteSheetName;
            _gameIds = GetGameIdsForAssetBundle(SpriteSheetName);
            // With no matching configuration, String.Join returns an empty string, which fails the
            // Length check and throws.
            if(_gameIds.IsNullOrEmptyOrWhiteSpace() || _gameIds.Length<1)
            {
                throw new InvalidOperationException(String.Format("DownloadTileAnalytics - _gameIds cannot be null or empty or length less than 1 bundleName:{0}", info.GameSpriteSheetName));
            }
        }
        #endregion

        #region Properties
        public string BundleName { get { return _bundleName; } }
        public string SpriteSheetName { get { return _spriteSheetName; } }
        public string GameIds { get { return _gameIds; } }
        public bool IsDownloaded { get; set; }
        #endregion

        #region Public Methods
        public override string ToString()
        {
            return String.Format("[DownloadGameTile BundleName:{0} SpriteSheetName:{1} GameIds:{2}]", BundleName, SpriteSheetName, GameIds);
        }
        
        #endregion

        #region Private Methods
        private string GetGameIdsForAssetBundle(string spriteSheetName)
        {
            // Each configuration's sprite sheet name is lowercased, but the argument is compared
            // as given, so only an all-lowercase argument can match. For example, games 12 and 40
            // on sheet "slots" give "12,40".
            Func<IGameConfiguration, bool> gameIdsWithSpriteSheetName = arg => arg.SpritesheetName.ToLower() == spriteSheetName;
            Func<IGameConfiguration, string> selectGameIdFromConfig = arg => arg.GameId.ToString();
            IEnumerable<string> enumerableGames = _gameModel.Games.Where(gameIdsWithSpriteSheetName).Select(selectGameIdFromConfig);
            string items = String.Join(",",enumerableGames.ToArray());
            return items;
        }

        #endregion

    }
}
