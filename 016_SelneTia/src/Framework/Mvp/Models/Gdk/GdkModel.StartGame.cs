using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.Framework.Mvp.Models.Gdk
{
    /// <summary>
    /// Starting the current game: the other half of the partial GdkModel.
    /// </summary>
    public abstract partial class GdkModel
    {
        /// <summary>
        /// Selects the current game on the server (its session and round token), makes sure its
        /// package is downloaded and unpacked, and starts its jackpots at the current bet. The
        /// promise resolves then, with the package's progress; CreateGame creates the game.
        /// </summary>
        public virtual IPromise StartGame()
        {
            var outcome = new Promise();
            GameModel.StartGame()
                .Then(() => GdkAssetModel.LoadGameAsset(CurrentGame)
                    .Then(() =>
                    {
                        JackpotsModel.StartGame(CurrentGame, JackpotsBet);
                        outcome.Dispatch();
                    })
                    .Fail(outcome.ReportFail)
                    .Progress(outcome.ReportProgress))
                .Fail(outcome.ReportFail);

            return outcome;
        }
    }
}
