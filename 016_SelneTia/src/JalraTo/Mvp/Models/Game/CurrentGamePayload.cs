/*
 * Holds an immutable pair of game tile and coin denomination for the current game. The game
 * configuration is read through the tile, not stored.
 */
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.Game.Impl;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Mvp.Models.Game {
    public class CurrentGamePayload: ICurrentGamePayload {

        private readonly IGameTile _gameTile;
        private readonly ICoinDenomination _coinDenomination;

        public CurrentGamePayload(IGameTile gameTile, ICoinDenomination coin) {
            _gameTile = gameTile;
            _coinDenomination = coin;
        }

        public IGameConfiguration GameConfiguration {
            // A null tile yields a null configuration rather than throwing.
            get { return  GameTile == null ? null : GameTile.Game; }
        }

        public IGameTile GameTile {
            get { return _gameTile; }
        }

        public ICoinDenomination CoinDenomination
        {
            get { return _coinDenomination; }
        }
    }
}
