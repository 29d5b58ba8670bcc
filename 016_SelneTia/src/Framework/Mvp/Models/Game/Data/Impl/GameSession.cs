/*
 * Holds one play session's tile and bet, and later the selected game configuration; Game and
 * TileId read through the tile, and Token stays 0 until SetConfiguration copies the
 * configuration's token.
 */
using SelneTia.CyleBex;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Game.Data.Impl
{
    public class GameSession: IGameSession
    {
        public GameSession( IGameTile gameTile, IBetConfiguration bet )
        {
            GameTile = gameTile;
            Bet = bet;
            Token = 0;
        }

        public IBetConfiguration Bet { get; private set; }
        public ISelectedGameConfigurationDecorator Configuration{ get; private set; }
        public long Token { get; set; }
        public IGameTile GameTile { get; private set; }
        public IGameConfiguration Game { get { return GameTile.Game; } }
        public int TileId { get { return GameTile.TileId; } }

        public void SetConfiguration( ISelectedGameConfigurationDecorator configuration )
        {
            Configuration = configuration;
            // Token also has a public setter, so it can later differ from Configuration.Token.
            Token = configuration.Token;
        }

        public bool HasConfiguration { get { return Configuration != null; } }

        public override string ToString()
        {
            // Bet and Configuration are null-checked for logging, but Game reads through GameTile,
            // so a null tile still throws here.
            string game = Game == null ? "null" : Game.InternalName;
            string bet = Bet == null ? "null" : Bet.TotalBet.ToString();
            string configuration = Configuration == null ? "null" : Configuration.GameId;
            return string.Format ("Game: {0}, Bet: {1}, Configuration: {2}, Token: {3}", game, bet, configuration, Token );
        }
    }
}
