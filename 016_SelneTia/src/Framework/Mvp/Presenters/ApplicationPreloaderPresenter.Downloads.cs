namespace SelneTia.Framework.Mvp.Presenters
{
    using System;
    using System.Collections.Generic;
    using JalraTo.Mvp.Presenters;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.DataContracts;

    /// <summary>
    /// The package downloads of the startup chain: the other half of the partial
    /// ApplicationPreloaderPresenter.
    /// </summary>
    public partial class ApplicationPreloaderPresenter
    {
        /// <summary>
        /// Downloads the provider's common package; a failure shows the asset error, whose button
        /// restarts the chain.
        /// </summary>
        protected virtual IPromise DownloadProviderAssets()
        {
            IPromise outcome = new Promise();

            this.ReportLoadingType(LoadType.Provider);

            this.FollowDownload(this.DownloadCommonAssets(), outcome, () => outcome.Dispatch());

            return outcome;
        }

        /// <summary>
        /// Downloads the games to download on demand one after another, from _gamesToDownloadIndex
        /// on (the index moves before each download, so a restarted chain goes on with the next
        /// game); packages are not unzipped here. With no such game it dispatches at once.
        /// </summary>
        protected virtual IPromise DownloadGameAssets()
        {
            IPromise outcome = new Promise();
            this.DownloadNextGame(outcome);
            return outcome;
        }

        private void DownloadNextGame(IPromise outcome)
        {
            List<IGameConfiguration> games = this.GameModel.GamesToDownloadOnDemand.Value;
            if (games == null || this._gamesToDownloadIndex >= games.Count)
            {
                outcome.Dispatch();
                return;
            }

            IGameConfiguration game = games[this._gamesToDownloadIndex++];
            this.ReportLoadingType(LoadType.Game);
            this.ReportLoadingOfGame(game.DisplayName);

            this.FollowDownload(this.GdkAssetModel.LoadGameAsset(game, false), outcome, () => this.DownloadNextGame(outcome));
        }

        /// <summary>
        /// Runs done when the download succeeds; its progress is shown and passed on to outcome, and a
        /// failure shows the asset error and fails outcome.
        /// </summary>
        private void FollowDownload(IPromise download, IPromise outcome, Action done)
        {
            download
                .Then(Lambda(done))
                .Fail(Lambda<Exception>(error =>
                {
                    this.DownloadAssetsExceptionHandler(error);
                    outcome.ReportFail(error);
                }))
                .Progress(Lambda<float>(progress =>
                {
                    this.ReportDownloadProgress(progress);
                    outcome.ReportProgress(progress);
                }));
        }
    }
}
