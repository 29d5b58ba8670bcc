/*
 * Holds a pair of bit masks, one over game statuses and one over substatuses, fixed at
 * construction and exposed read-only for filtering game tiles.
 */
using SelneTia.JalraTo.Core;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Mvp.Models.Game
{
    public class GameTileFilter
    {
        /// <summary>
        /// Set only by the constructor, so a filter's masks never change after it is created.
        /// </summary>
        private GenericBitMask<GameStatus> _gameStatusMask;
        private GenericBitMask<GameSubstatus> _gameSubstatusMask;

        public GameTileFilter(GenericBitMask<GameStatus> gameStatusMask, GenericBitMask<GameSubstatus> gameSubstatusMask)
        {
            _gameStatusMask = gameStatusMask;
            _gameSubstatusMask = gameSubstatusMask;
        }

        public GenericBitMask<GameStatus> GameStatusMask
        {
            get { return _gameStatusMask; }
        }

        public GenericBitMask<GameSubstatus> GameSubstatusMask
        {
            get { return _gameSubstatusMask; }
        }
    }
}
