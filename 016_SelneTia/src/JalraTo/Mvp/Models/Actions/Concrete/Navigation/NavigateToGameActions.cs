/*
 * Builds the steps that take the user to a game's info screen. If the game's bundles are not
 * downloaded, it only fires the ToUnlockedUnavailableGame trigger with the game. Otherwise, if a
 * different game is running, it goes back to the lobby and ends that game first. It then waits for
 * the lobby, opens the game's category and finally opens game info with the category name and game
 * id.
 */
using SelneTia.JalraTo.Mvp.Models.Actions.Queues;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Game;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation
{
    public class NavigateToGameActions : AbstractActionsCreatingActionsQueue
    {
        #region Fields

        private readonly IGameConfiguration _game;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The priority given here is the whole queue's priority; every inner step uses the default
        /// priority.
        /// </summary>
        public NavigateToGameActions(IGameConfiguration game, int priority = 0)
            : base("NavigateToGameActions", priority)
        {
            _game = game;
        }

        #endregion Constructors

        #region Protected Methods

        protected override void CreateActions()
        {
            var assetModel = Locator.Get<IAssetModel>();

            if (!assetModel.AreGameBundlesDownloaded(_game))
            {
                AddAction(new NavigateToStateAction(StateMachineEvents.Triggers.ToUnlockedUnavailableGame, ActionsPriorities.Default, _game));
            }
            else
            {
                var gameModel = Locator.Get<ICashmanGameModel>();

                if (gameModel.HasCurrentGame)
                {
                    var isAlreadyPlaying = gameModel.IsCurrentGameWithServerIndex(_game.GameId);
                    if (isAlreadyPlaying)
                    {
                        UnityEngine.Debug.Log("Tried to navigate to game that is currently being played. Abandoning");
                        // Already playing this game, so no actions are added and the queue has
                        // nothing to run.
                        return;
                    }

                    AddAction(new NavigateToStateAction(StateMachineEvents.Triggers.BackToLobby, ActionsPriorities.Default));
                    // EndGame runs now, while the steps are being built, and not when the
                    // BackToLobby action later executes.
                    Locator.Get<IGdkModel>().EndGame(true);
                }

                // Holds the queue until the lobby screen is reported, so the category and info
                // steps start only once it is shown.
                AddAction(new WaitForScreenLocationAction(WaitForScreenLocationAction.Location.Lobby));

                var category = gameModel.GetCategory(_game);
                AddAction(new NavigateToCategoryActions(category.Name, ActionsPriorities.Default));
                AddAction(new NavigateToStateAction(StateMachineEvents.Triggers.ToGameInfo, ActionsPriorities.Default, new GameInfoPayload(category.Name, _game.GameId)));
            }
        }

        #endregion Protected Methods
    }
}
