/*
 * Runs a shorter startup once landscape orientation is set: application startup, lobby bundles,
 * provider and game assets, then straight to the lobby. It skips the Facebook steps, jackpots and
 * OnLoadingComplete, and redirects social login to the lobby.
 */
namespace SelneTia.Framework.Mvp.Presenters
{
    using System;
    using System.Collections;
    using SelneTia.CyleBex.Core.Logging;
    using SelneTia.CyleBex.Core.Promises;
    using UnityEngine;

    public class ApplicationPreloaderPresenterFromGame : ApplicationPreloaderPresenter
    {
        /// <summary>
        /// This is a separate field from the base class's private _chain. OnDestroy stops both, the
        /// base one through base.OnDestroy.
        /// </summary>
        private PromiseChain _chain;

        public override void Startup()
        {
            // Unlike the base Startup, this does not set _firstRun, so ApplicationModel.Startup
            // receives whatever value the field already holds.
            this.ChangeOrientationAfterDelay(() =>
                {
                    Log.Info(this, "Attempting Startup After Game");

                    _chain = new PromiseChain();

                    _chain
                        .Next(StartApplication)
                        .Next(DownloadLobbyAssets)
                        .Next(DownloadProviderAssets)
                        .Next(DownloadGameAssets)
                        .Then(Lambda(this.ContinueToLobby));
                });
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (_chain != null && _chain.IsExecuting)
            {
                _chain.StopExecution();
            }
        }

        protected override void ContinueToSocialLogin()
        {
            this.ContinueToLobby();
        }

        protected void ChangeOrientationAfterDelay(Action callback)
        {
            // ResetOrientation hands callback to ChangeOrientation, which it runs as a nested
            // coroutine.
            this.StartCoroutine(this.ResetOrientation(callback));
        }

        private IEnumerator ResetOrientation(Action callback)
        {
            yield return this.ChangeOrientation(ScreenOrientation.Landscape, callback);
        }
    }
}
