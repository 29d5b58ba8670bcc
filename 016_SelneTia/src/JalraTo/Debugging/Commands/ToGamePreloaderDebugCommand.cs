/*
 * Starts the game preloader for a fixed tile. The command takes the fourth tile of the default
 * category from the game model and dispatches ToGamePreloader with that tile's game and the game's
 * first coin denomination.
 */
using System.Linq;
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Debugging;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands
{
    public class ToGamePreloaderDebugCommand : CashmanDebugCommand
    {
        [CommandHandler(Group = "State Machine", Description = "Go to Game Preloader")]
        public void DebugGoToGamePreloader()
        {
            ICashmanGameModel gameModel = Get<ICashmanGameModel>();
            ICategory category = gameModel.GetCategory(GameCategory.Default);
            // Index 3 selects the fourth tile, so the default category must hold at least four
            // tiles, and that tile must be an IGameTile for the cast to give a usable value.
            var tile = category.Tiles.ToList()[3] as IGameTile;

            // The loader takes the game with a coin denomination, as a tile's play button sends it.
            Dispatch(StateMachineEvents.Triggers.ToGamePreloader, new Framework.Mvp.Models.Games.CurrentGamePayload(tile.Game, tile.Game.CoinDenominations.First()));
        }
    }
}
