/*
 * Handles opening a collectables box: before dispatching to the open-box state, it makes sure the
 * Boxes bundle group is on disk. Setup pauses game-tile downloads, raises the priority of
 * collectable bundles, permits downloads and suppresses out-of-space popups. HasAssetsOnDisk fills
 * _missingAssetBundles, and the download step then fetches that list. On success it navigates to
 * the portrait or landscape open-box state. On failure it logs, raises an asset-download error
 * whose callback returns to the collectables entry with an exiting payload.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Collectables.Assets;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables.Loading
{
    public class BoxesAssetDownloadPreloaderPresenter : AbstractCollectablesAssetDownloadPreloaderPresenter<IOpenBoxPayload>
    {
        /// <summary>
        /// Filled by HasAssetsOnDisk through the bundle helper and read by AddDownloadProcess; the
        /// base checks HasAssetsOnDisk via RequiresShowingLoadingSpinner before
        /// PerformLoadingProcessInternal, so the list is filled before the download starts.
        /// </summary>
        private readonly List<string> _missingAssetBundles = new List<string>();

        public BoxesAssetDownloadPreloaderPresenter()
        {
        }

        private IOpenBoxPayload OpenBoxPayload { get { return GenericPayload; } }
        private ICashmanGameModel GameModel { get { return Locator.Get<ICashmanGameModel>(); } }

        private StateMachineEvents.Triggers ToOpenBoxTrigger
        {
            get
            {
                // The open-box trigger follows the current game's orientation, read when
                // navigation happens.
                return GameModel.IsCurrentGameInPortraitMode
                        ? StateMachineEvents.Triggers.OpenBoxPortrait
                        : StateMachineEvents.Triggers.OpenBoxLandscape;
            }
        }

        protected override void InitializeStateInternal(IOpenBoxPayload payload)
        {
            // disable restart so that assets can download in background
            ApplicationModel.DisableRestart();

            // pause the download of any games
            AssetModel.SetPaused(true, AssetBundleCategory.GameTile);

            // prioritize the downloading of collectable asset bundles
            AssetModel.SetPriorityOrder(PriorityOrderEnum.High, AssetBundleCategory.Collectable);

            // allow asset manager to continue download
            AssetModel.SchedulerSetFlag(AssetBundleScheduleFlags.DownloadsPermitted);

            // disallow popups while getting assets
            ErrorModel.SetAutomaticOutOfSpaceErrorDisplayingAllowed(false);
        }

        protected override bool HasAssetsOnDisk()
        {
            return CollectablesAssetBundleUtil.HasCollectablesAssetBundles(_missingAssetBundles, CollectablesAssetBundleGrouping.Boxes);
        }

        protected override void PerformLoadingProcessInternal(ProcessGroup processGroup)
        {
            // The download is one weight-1.0 process in the group, alongside the timer process
            // when the spinner is shown.
            ProcessGroup.Process downloadProcess = processGroup.Add(1.0f);
            AddDownloadProcess(downloadProcess);
        }

        protected override void OnLoadingSuccess()
        {            
            NavigateToOpenBox();
        }

        private void AddDownloadProcess(ProcessGroup.Process loadingProcess)
        {
            AnalyticsModel.LogCollectablesBoxDownloadStarted();

            // Runs even when nothing was found missing. Success completes the download process's
            // outcome, and failure reports the exception on it.
            CollectablesAssetBundleUtil.DownloadBundles(_missingAssetBundles)
            .Then(
                () => OnLoadingBoxesAssetsSuccess(loadingProcess.OutCome)
            )
            .Fail(
                (Exception ex) => OnLoadingBoxesAssetsFailed(ex, loadingProcess.OutCome)
            );

            // notify asset pipe to display loading spinner
            AssetModel.SchedulerSetFlag(AssetBundleScheduleFlags.OutOfSpace);
        }

        private void OnLoadingBoxesAssetsSuccess(IPromise processPromise)
        {            
            AnalyticsModel.LogCollectablesBoxDownloadCompleted();
            processPromise.Dispatch();
        }

        /// <summary>
        /// groupOutcome here is the download process's outcome passed from AddDownloadProcess, not
        /// the group's own outcome.
        /// </summary>
        private void OnLoadingBoxesAssetsFailed(Exception exception, IPromise groupOutcome)
        {
            AnalyticsModel.LogCollectablesBoxDownloadFailed();

            // The UI is re-enabled before the error is raised, and
            // NavigateBackToSlotOnDownloadError is handed over as the callback for leaving the
            // feature.
            ApplicationModel.EnableUI();
            ThrowAssetDownloadException(exception, NavigateBackToSlotOnDownloadError);

            Log.Warn(this, "OnLoadingBoxesAssetsFailed > ex: {0} message: {1}", exception.GetType(), exception.Message);

            groupOutcome.ReportFail(exception);
        }

        private void NavigateToOpenBox()
        {
            Dispatch(ToOpenBoxTrigger, OpenBoxPayload);
        }

        private void NavigateBackToSlotOnDownloadError()
        {
            // Undoes the download permission granted in InitializeStateInternal and raises the
            // out-of-space flag before leaving.
            AssetModel.SchedulerClearFlag(AssetBundleScheduleFlags.DownloadsPermitted);
            AssetModel.SchedulerSetFlag(AssetBundleScheduleFlags.OutOfSpace);

            // allow popups after prepping for game
            ErrorModel.SetAutomaticOutOfSpaceErrorDisplayingAllowed(true);

            // A new exiting payload makes CollectablesScreenPresenter take its exit path, which
            // also runs its leave preparation.
            Dispatch(StateMachineEvents.Triggers.BackToCollectablesEntry, new ExitingCollectablesPayload());
        }
    }
}
