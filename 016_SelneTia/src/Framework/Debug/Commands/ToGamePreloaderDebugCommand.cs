/*
 * Debug command that asks the GameModel for the default category, takes its fourth tile and
 * dispatches ToGamePreloader with that tile's game.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Games;

namespace SelneTia.Framework.Debug.Commands
{
    public class ToGamePreloaderDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Go to Game Preloader")]
        public void DebugGoToGamePreloader()
        {
            var gameModel = Locator.Get<GameModel>();
            var stdCategory = gameModel.GetCategoryByName(GameCategory.Default);

            // A list copy of the tiles in the order the category gives them.
            var shuffledTiles = stdCategory.Tiles.ToList();
            // Index 3 needs at least four tiles; if that tile is not an IGameTile, the cast yields
            // null and reading Game throws.
            var stdGame = (shuffledTiles[3] as IGameTile);
            Dispatch(StateMachineEvents.Triggers.ToGamePreloader, stdGame.Game);
        }
    }
}
