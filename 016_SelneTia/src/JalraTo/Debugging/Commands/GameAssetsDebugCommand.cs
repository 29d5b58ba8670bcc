/*
 * Debug commands that either delete the local game zips through the game assets model, or remove
 * all provider assets and, once that promise succeeds, raise a generic error whose callback
 * restarts the application.
 */
namespace SelneTia.JalraTo.Debugging.Commands
{
    using JalraTo.Mvp.Models.Game;

    using SelneTia.CyleBex.Core.Logging;

    using Framework.Debugging;
    using Framework.Mvp.Models.Application.Impl;

    using Selderen.CommandHandlerSystem;

    using UnityEngine;

    public class GameAssetsDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Game Assets", Description = "Delete All Game Zips")]
        public void DeleteAllGameZips()
        {
            this.GdkAssetModel.ForceDeleteAllLocalGameZips();
        }

        [CommandHandler(Group = "Game Assets", Description = "Delete Common Assets with Restart")]
        public void DeleteCommonAssetsWithRestart()
        {
            Log.Debug(this, ">> Attempting to deleted Common Assets");
            // Restart is offered only on success. If the promise fails, the exception message is
            // logged as a warning and no error is raised.
            this.GdkAssetModel.RemoveAllProviderAssets().Then(
                () =>
                    {
                        UnityEngine.Debug.Log(">> Deleted Common Assets > Throwing Error with Restart");
                        this.ThrowError(
                            Framework.Mvp.Models.Errors.Error.GenericError.WithCallBack(this.ApplicationModel.RestartApplication, false));
                    }).Fail(ex => Log.Warn(this, "Coudn't delete assets. Ex: {0}", ex.Message));
        }

        /// <summary>
        /// Both model properties are fetched through Get on every access.
        /// </summary>
        private ICashmanGameAssetsModel GdkAssetModel { get { return this.Get<ICashmanGameAssetsModel>(); } }

        private ApplicationModel ApplicationModel { get { return this.Get<ApplicationModel>(); } }
    }
}
