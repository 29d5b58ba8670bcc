/*
 * Console commands over the game model. One logs the display name of every game in the model's
 * list. The other looks up a game by its id and asks the model to unlock it.
 */
using System;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp.Models.Game;
using Selderen.CommandHandlerSystem;

namespace SelneTia.Framework.Debugging.Commands.Models
{
    public class GameModelDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Game", Description = "Lists all games sent to the client")]
        public void PrintGames()
        {
            var output = string.Empty;

            foreach (var game in Get<IGameModel>().Games)
            {
                // Every name, including the last, is followed by ", ", so games A and B log "A, B,
                // ", and an empty list logs an empty string.
                output += game.DisplayName + ", ";
            }

            Log.Info(Name, "Games: {0}", output);
        }

        [CommandHandler(Group = "Game", Description = "Unlocks a locked game until the next init call, requires the gameId")]
        public void UnlockGame(Int32 gameId)
        {
            var game = Get<IGameModel>().GetGame(gameId);

            // A null lookup result takes the warning branch, so UnlockGame is only called with a
            // game the model returned.
            if (game != null)
            {
                Get<IGameModel>().UnlockGame(game);
                Log.Info(Name, "GameUnlocked: {0}", game.DisplayName);
            }
            else
            {
                Log.Warn(Name, "Unable to unlock game, gameId is wrong!");
            }
        }
    }
}
