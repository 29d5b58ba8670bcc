using System;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.Framework.Mvp.Models.Gdk
{
    /// <summary>
    /// Starting the current game: the other half of the partial GdkModel.
    /// </summary>
    public abstract partial class GdkModel
    {
        /// <summary>
        /// Starts the jackpots of the current game at its current total bet, then creates the game.
        /// The promise resolves once the game has loaded, or has entered recovery.
        /// </summary>
        public virtual IPromise StartGame()
        {
            var outcome = new Promise();
            Action<LoadingStatus> onLoadingStatusChanged = null;
            onLoadingStatusChanged = status =>
            {
                if (status == LoadingStatus.Started)
                {
                    return;
                }

                LoadingStatusChanged -= onLoadingStatusChanged;
                outcome.Dispatch();
            };
            LoadingStatusChanged += onLoadingStatusChanged;

            JackpotsModel.StartGame(CurrentGame, GameModel.CurrentBetConfiguration.CurrentTotalBet);
            CreateGame();

            return outcome;
        }
    }
}
