/*
 * Wraps a tile configuration so that its Status reflects the game model's unlock state, while
 * every other member is forwarded unchanged. The constructor looks the tile up in the model once
 * by GameTileId. Status then asks the model on each read whether that tile's game is enabled or
 * unlocked, so a tile configured as locked can report Enabled without its configuration changing.
 */
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Game.Data;

namespace SelneTia.JalraTo.Data.Game
{
    public class GameTileConfigurationDecorator : IGameTileConfiguration
    {
        private readonly ICashmanGameModel _gameModel;
        private readonly IGameTileConfiguration _gameTileConfiguration;
        private readonly IGameTile _gameTile;

        private string _topperName;

        public GameTileConfigurationDecorator(IGameTileConfiguration gameTileConfiguration, ICashmanGameModel gameModel)
        {
            _gameModel = gameModel;
            _gameTileConfiguration = gameTileConfiguration;
            // Done once, so a tile added to the model afterwards is not seen; if the lookup leaves
            // _gameTile null, Status returns the configured value.
            _gameModel.TryGetGameTileById(_gameTileConfiguration.GameTileId, out _gameTile);
        }

        public TileSize TileSize => _gameTileConfiguration.TileSize;
        public int GameTileId => _gameTileConfiguration.GameTileId;
        public int GameId => _gameTileConfiguration.GameId;
        public string FooterName => _gameTileConfiguration.FooterName;
        public GameFooter Footer => _gameTileConfiguration.Footer;

        public string TopperName => _gameTileConfiguration.TopperName;
        public GameTopper Topper => _gameTileConfiguration.Topper;
        
        public int UnlockLevel => _gameTileConfiguration.UnlockLevel;
        public int XpMultiplier => _gameTileConfiguration.XpMultiplier;
        public int BigWinMultiplier => _gameTileConfiguration.BigWinMultiplier;
        public GameCabinet CabinetType => _gameTileConfiguration.CabinetType;

		public GameStatus Status
		{
			get
			{
                // A tile set as Locked or LevelLocked reports Enabled once the game model says the
                // game is enabled or unlocked. Any other configured status is returned as is.
                if ((_gameTileConfiguration.Status == GameStatus.Locked || _gameTileConfiguration.Status == GameStatus.LevelLocked) &&_gameTile != null)
                {
                    // Example: a tile configured as LevelLocked whose game the model reports as
                    // unlocked gives Enabled; if the model reports false, it stays LevelLocked.
                    var gameIsEnabled = _gameModel.IsEnabledOrUnlocked(_gameTile);
                    if (gameIsEnabled)
                    {
                        return GameStatus.Enabled;
                    }
                }

				return _gameTileConfiguration.Status;
			}
		}

		public GameSubstatus Substatus => _gameTileConfiguration.Substatus;
        public string Sider => _gameTileConfiguration.Sider;
        public int LightningRequired => _gameTileConfiguration.LightningRequired;
    }
}
