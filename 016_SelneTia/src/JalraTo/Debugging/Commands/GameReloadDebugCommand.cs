/*
 * Reloads the game now being played by sending it back through the game preloader. It reads the
 * current game and coin denomination from the game model, wraps them in a payload, and dispatches
 * the preloader trigger that matches the game's orientation.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Debugging;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands
{
    public class GameReloadDebugCommand : CashmanDebugCommand
    {
        [CommandHandler(Group = "State Machine", Description = "ReloadGame")]
        public void GameReloadCommand()
        {
            ICashmanGameModel gameModel = Get<ICashmanGameModel>();

            // Outside a game there is nothing to reload, so the command warns and stops.
            if (!gameModel.HasCurrentGame)
            {
                Log.Warn("GameReloadDebugCommand", "You have to be in a game to trigger that");
                return;
            }

            ICoinDenomination currentDenomination = gameModel.CurrentCoinDenomination;
            // A missing denomination ends the command without a log, since the payload needs one.
            if (currentDenomination == null)
            {
                return;
            }

            CurrentGamePayload payload = new CurrentGamePayload(gameModel.CurrentGame, gameModel.CurrentCoinDenomination);
            // Portrait games use their own preloader trigger; every other game takes the default
            // one.
            if (gameModel.IsCurrentGameInPortraitMode)
            {
                Dispatch(StateMachineEvents.Triggers.ToGamePreloaderPortrait, payload);
            }
            else
            {
                Dispatch(StateMachineEvents.Triggers.ToGamePreloader, payload);
            }
        }
    }

}
