/*
 * Runs the steps needed to enter the collectables scene. On entering the state, it pauses
 * game-tile downloads, raises collectables download priority, hides the lobby 3D camera's Default
 * layer and starts theme music. It then runs one promise chain: refresh collectables server data,
 * unload the previous scene and unused bundles, download any missing bundle groups with
 * size-weighted progress, and preload the home-screen bundles and album assets. Only when all of
 * these succeed does it load the collectables scene, passing the album and the view location
 * recorded by OnInitializeState. Errors go through ThrowError to an abort path that undoes the
 * setup and dispatches the exit trigger.
 */
using SelneTia.JalraTo.Collectables.Assets;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Views.Collectables;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Data.Collectables.Albums;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.StateMachine;
using SelneTia.Cashman.Models.Missions;
using SelneTia.JalraTo.View.GameShowCase.Tiles;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.Framework.Promises.Impl;
using SelneTia.Framework.Utilities;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.SerializedObject;
using SelneTia.JalraTo.Utilities;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.CyleBex.Integration.Collectables.Impl;
using Tag = SelneTia.JalraTo.SerializedObject.TagSettings.Tag;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables.Loading
{
    /// <summary>
    /// Handles two state-machine callbacks: OnInitializeState stores the target view location and
    /// OnEnterStateFinally starts the preloading.
    /// </summary>
    public class CollectablesScenePreloaderPresenter : SceneLoaderPresenter,
            IInitializeStateHandler<CollectablesViewLocation>, IEnterStateFinallyHandler
    {
        /// <summary>
        /// Cached by Disable3DCamera so that Enable3DCamera can restore the same camera on abort.
        /// It stays null when no tagged object is found, and then both methods do nothing.
        /// </summary>
        private Camera _lobby3DCamera;
        /// <summary>
        /// DownloadMissingBundles walks these groupings in this order, so downloads and progress
        /// run Views, then HomeScreen, then Boxes. They also decide which bundles are kept when
        /// unused ones are unloaded.
        /// </summary>
        private static readonly CollectablesAssetBundleGrouping[] AssetBundleGroupingsToLoad =
        {
            CollectablesAssetBundleGrouping.Views,
            CollectablesAssetBundleGrouping.HomeScreen,
            CollectablesAssetBundleGrouping.Boxes,
        };

        private const CollectablesViewLocation DefaultOpenLocation = CollectablesViewLocation.Album;

        private CollectablesAssetBundleUtil _collectablesBundleManager;
        private CollectablesViewLocation _openViewLocation;

        public event Action StartThemeMusic;

        private AssetBundleInventory AssetBundleInventory => AssetBundleInventory.Instance;

        /// <summary>
        /// True only when there is neither a current game payload nor a current game. In that case
        /// the abort path also unloads bundles and clears the asset scheduler.
        /// </summary>
        private bool IsExitToLobbyOnAbortEnteringCollectables =>
                CurrentGamePayload == null && !GameModel.HasCurrentGame;

        private ICurrentGamePayload CurrentGamePayload => CollectablesModel.CurrentGamePayload;
        private ICashmanCollectablesModel CollectablesModel => Locator.Get<ICashmanCollectablesModel>();
        private ICashmanMissionsModel MissionsModel => Locator.Get<ICashmanMissionsModel>();
        private ICashmanGameModel GameModel => Locator.Get<ICashmanGameModel>();
        private IAlbum _openAlbum;
        /// <summary>
        /// Caches the first non-null album and never resets it, so later album changes are not
        /// seen. While CurrentAlbum.Value is null, the model is read again on every access.
        /// </summary>
        private IAlbum OpenAlbum => _openAlbum ?? (_openAlbum = CollectablesModel.CurrentAlbum.Value);
        /// <summary>
        /// Both sizes are in the units GetAssetBundleFileSize returns. They are reset in
        /// DownloadMissingBundles, and OnUpdateProgress divides one by the other.
        /// </summary>
        private double _totalBundlesSize;
        private double _loadedBundleSize;

        /// <summary>
        /// The bundle util has to exist before any grouping or album bundle lookup, since every
        /// download step goes through it.
        /// </summary>
        protected override void Awake()
        {
            _collectablesBundleManager = new CollectablesAssetBundleUtil(AssetModel, CollectablesModel);

            Reorient();
        }

        /// <summary>
        /// Lazy enumerable, so each enumeration queries the util again.
        /// </summary>
        private IEnumerable<string> AssetBundleNamesToLoad => _collectablesBundleManager
                .GetBundlesForGroupings(AssetBundleGroupingsToLoad);

        /// <summary>
        /// Passed as the keep list to UnloadBundles so that shared collectables bundles and the
        /// groupings about to be used are not dropped.
        /// </summary>
        private IEnumerable<string> AssetBundlesToKeepWhenUnloadingResources => AssetBundleGroupDefinitions
                .CollectablesShared.Concat(AssetBundleNamesToLoad);

        /// <summary>
        /// Starts from every game-tile bundle the inventory marks for unloading. With a game
        /// payload, it removes the current game's bundle and its dependencies. With an active
        /// mission, it also removes bundles of the mission's qualifying games. With no payload,
        /// nothing is excluded.
        /// </summary>
        private IEnumerable<string> GameTilesBundlesToUnload
        {
            get
            {
                IEnumerable<string> gameTilesBundlesToUnload = AssetBundleInventory.GameTilesBundlesToUnload;
                if (CurrentGamePayload != null)
                {
                    var currentGameBundle = GameTileFactory.GetGameBundleName(CurrentGamePayload.GameConfiguration);
                    IEnumerable<string> currentGameRelatedBundles = AssetModel.GetBundleDependencies(currentGameBundle);
                    if (MissionsModel.HasCurrentMission)
                    {
                        currentGameRelatedBundles = currentGameRelatedBundles.Concat(
                                GameModel.GetBundleFromMissionQualifyingGames(MissionsModel.CurrentMission.Value));
                    }

                    gameTilesBundlesToUnload = gameTilesBundlesToUnload.Except(currentGameRelatedBundles);
                }

                return gameTilesBundlesToUnload;
            }
        }


        public override void InitializePreloader()
        {
            // No album after the initial server response means the season has ended, so it shows
            // the error and aborts. A null album before that response is allowed, because
            // UpdateCollectables runs first.
            if (OpenAlbum == null && CollectablesModel.IsInitialCollectablesResponseReceived)
            {
                ThrowError(CollectablesErrorModel.SeasonEndError, AbortEnteringCollectables);
                return;
            }
            
            if (OpenAlbum != null)
            {
                CollectablesModel.SetAutoSyncPendingAlbumsEnabled(false);
            }

            // Download permission granted here is cleared again in AbortEnteringCollectables.
            AssetModel.SetPaused(true, AssetBundleCategory.GameTile);
            AssetModel.SetPriorityOrder(PriorityOrderEnum.High, AssetBundleCategory.Collectable);
            AssetModel.SchedulerSetFlag(AssetBundleScheduleFlags.DownloadsPermitted);
            Disable3DCamera();
            StartThemeMusic.Call();
            // Out-of-space errors are reported by OnDownloadAssetsFailed itself as
            // DeviceStorageFull, so automatic display is switched off.
            ErrorModel.SetAutomaticOutOfSpaceErrorDisplayingAllowed(false);

            DoPreloading();
        }

        public void OnInitializeState(CollectablesViewLocation payload)
        {
            _openViewLocation = payload;
        }

        /// <summary>
        /// The state machine's entry point into preloading.
        /// </summary>
        public void OnEnterStateFinally()
        {
            InitializePreloader();
        }


        /// <summary>
        /// The steps run one after another. LoadCollectablesScene is attached with Then, so it runs
        /// only after the home-screen preload settles successfully. Failure handling is attached
        /// inside each step, not to this chain.
        /// </summary>
        private void DoPreloading()
        {
            var preloadChain = new PromiseChain();
            preloadChain
                    .Chain(UpdateCollectables)
                    .Chain(UnloadPreviousSceneAndResources)
                    .Chain(DownloadMissingBundles)
                    .Chain(PreloadHomeScreen);

            preloadChain.Then(LoadCollectablesScene);
            preloadChain.Do();
        }

        /// <summary>
        /// A nested chain: album bundles must finish downloading before the album assets are
        /// loaded. The returned chain settles the outer step.
        /// </summary>
        private IPromise PreloadHomeScreen()
        {
            var promiseChain = new PromiseChain();
            promiseChain.Chain(PreloadHomeScreenBundles).Chain(PreloadHomeScreenAssets);
            promiseChain.Do();
            return promiseChain;
        }

        private IPromise PreloadHomeScreenBundles()
        {
            var collectablesBundlesForAlbum = _collectablesBundleManager.GetBundlesForAlbum(OpenAlbum, false);
            return _collectablesBundleManager.DownloadBundles(collectablesBundlesForAlbum);
        }

        private IPromise PreloadHomeScreenAssets()
        {
            // Bridges a two-stage load, first the album view configuration and then its asset
            // collection. The outcome fails if either stage fails and is dispatched only after the
            // assets load.
            var outcome = new Promise();

            new AlbumViewConfigurationLoader(AssetModel, CollectablesModel)
                    .LoadConfiguration(OpenAlbum, true, true)
                    .Then(config =>
                    {
                        new LoadableAlbumAssetCollection(AssetModel, config, true, true)
                                .LoadAssetCollection()
                                .Then(outcome.Dispatch)
                                .Fail(outcome.ReportFail);
                    })
                    .Fail(outcome.ReportFail);

            return outcome;
        }

        private void UnloadUnusedBundlesAndOperations()
        {
            // Jackpot updates are stopped before the bundles are unloaded.
            CoreTechContext.GameUpdates.StopJackpotUpdate();

            UnloadUnusedBundles();
        }

        private void UnloadUnusedBundles()
        {
            // Unions the feature's own unload group with game-tile bundles;
            // AssetBundlesToKeepWhenUnloadingResources protects what the feature is about to use.
            var bundlesToUnload = AssetBundleGroupDefinitions.OpenCollectablesFeatureToUnload
                    .Union(GameTilesBundlesToUnload);
            AssetModel.UnloadBundles(
                    bundlesToUnload,
                    true,
                    AssetBundlesToKeepWhenUnloadingResources);
        }

        /// <summary>
        /// Wraps the model promise so that this presenter can attach its own failure handler. The
        /// returned promise still fails, so the chain does not continue to the next step.
        /// </summary>
        private IPromise UpdateCollectables()
        {
            ReportLoadingType(LoadType.CollectablesServerData);
            var promise = new Promise();
            CollectablesModel.UpdateCollectables()
                    .Then(promise.Dispatch)
                    .Fail(promise.ReportFail);

            promise.Fail(OnUpdateCollectablesFailed);
            return promise;
        }

        private void OnUpdateCollectablesFailed(Exception exception)
        {
            // An API exception or a season the model already marks as ended gives the season-end
            // error. Any other failure gives the generic error. Both then abort.
            if (exception.Is<CollectablesApiException>() || CollectablesModel.HasSeasonEnded)
            {
                ThrowError(CollectablesErrorModel.SeasonEndError, AbortEnteringCollectables);
            }
            else
            {
                ThrowError(CollectablesErrorModel.GenericCollectablesError, AbortEnteringCollectables);
            }
        }

        /// <summary>
        /// For each grouping, HasCollectablesAssetBundles fills the list with missing bundle names
        /// and returns false when some are missing. Only those groups get a chained download step.
        /// Example: Views complete, HomeScreen missing 30 and Boxes missing 10 gives a total of 40
        /// with two steps.
        /// </summary>
        private IPromise DownloadMissingBundles()
        {
            var outcome = new Promise();

            // Album auto-sync stays off during downloads, whether or not InitializePreloader found
            // an album.
            CollectablesModel.SetAutoSyncPendingAlbumsEnabled(false);

            var downloadBundlesChain = new PromiseChain();

            _loadedBundleSize = 0;
            _totalBundlesSize = 0;

            var missingBundles = new List<string>();
            for (int i = 0; i < AssetBundleGroupingsToLoad.Length; i++)
            {
                var groupMissingBundles = new List<string>();
                if (!_collectablesBundleManager.HasCollectablesAssetBundles(groupMissingBundles, AssetBundleGroupingsToLoad[i]))
                {
                    var groupSize = GetBundlesSize(groupMissingBundles);
                    _totalBundlesSize += groupSize;
                    // A copy of i is needed because the lambda runs later, when the chain reaches
                    // it. The shared loop variable would by then equal Length.
                    var index = i;
                    downloadBundlesChain.Chain(() =>
                    {
                        return StartLoadBundles(AssetBundleGroupingsToLoad[index], groupMissingBundles, groupSize);
                    });
                }

                missingBundles.AddRange(groupMissingBundles);
            }

            if (_totalBundlesSize > 0)
            {
                // Every missing bundle across all groups is raised to high priority before the
                // chain starts.
                AssetModel.SetPriorityOrder(PriorityOrderEnum.High, missingBundles, true);
                downloadBundlesChain.Do();
                // On failure the outcome is neither dispatched nor failed, so the preload chain
                // stops here while OnDownloadAssetsFailed shows the error and aborts.
                downloadBundlesChain.Then(() =>
                {
                    outcome.Dispatch();
                    _loadingProgress.Set(1f);
                }).Fail(OnDownloadAssetsFailed);
            }
            else
            {
                // Nothing is missing, so progress jumps straight to complete.
                outcome.Dispatch();
                _loadingProgress.Set(1f);
            }

            return outcome;
        }

        private double GetBundlesSize(List<string> bundles)
        {
            double totalSize = 0;
            for (int i = 0; i < bundles.Count; i++)
            {
                totalSize += AssetModel.GetAssetBundleFileSize(bundles[i]);
            }

            return totalSize;
        }

        /// <summary>
        /// Wraps one group's download so that analytics, progress and the running loaded size are
        /// updated per group. It settles only through the success or failure callbacks.
        /// </summary>
        private IPromise StartLoadBundles(CollectablesAssetBundleGrouping groupName, List<string> bundles,
                double groupSize)
        {
            var outcome = new Promise();
            OnLoadingAssetsStart(groupName);
            _collectablesBundleManager
                    .DownloadBundles(bundles)
                    .Then(() =>
                    {
                        OnLoadingAssetsPartSuccess(groupName, groupSize, outcome);
                    })
                    .Fail((ex) => { OnLoadingAssetsPartFail(ex, groupName, outcome); })
                    .Progress((progress) => { OnUpdateProgress(progress, groupName, groupSize); });

            return outcome;
        }

        private void OnUpdateProgress(float value, CollectablesAssetBundleGrouping groupName, double loadingPartSize)
        {
            // Maps a group's progress onto the whole download. Continuing the example, after
            // HomeScreen loaded is 30; Boxes (size 10) at 0.5 gives (30 + 5) / 40 = 0.875. It only
            // runs when the total is above zero.
            var loadingProgress = (_loadedBundleSize + value * loadingPartSize) / _totalBundlesSize;
            _loadingProgress.Set((float)loadingProgress);
        }

        private void OnLoadingAssetsStart(CollectablesAssetBundleGrouping bundleGroup)
        {
            // Only HomeScreen and Boxes log analytics; Views has no event.
            switch (bundleGroup)
            {
                case CollectablesAssetBundleGrouping.HomeScreen:
                    AnalyticsModel.LogCollectablesAlbumDownloadStarted(OpenAlbum);
                    break;
                case CollectablesAssetBundleGrouping.Boxes:
                    AnalyticsModel.LogCollectablesBoxDownloadStarted();
                    break;
            }
        }

        private void OnLoadingAssetsPartSuccess(CollectablesAssetBundleGrouping groupName, double bundlesSize,
                IPromise processPromise)
        {
            switch (groupName)
            {
                case CollectablesAssetBundleGrouping.HomeScreen:
                    AnalyticsModel.LogCollectablesAlbumDownloadCompleted(OpenAlbum);
                    break;
                case CollectablesAssetBundleGrouping.Boxes:
                    AnalyticsModel.LogCollectablesBoxDownloadCompleted();
                    break;
            }

            // The loaded size is added before dispatching, so the next group's progress starts
            // from the completed amount.
            _loadedBundleSize += bundlesSize;
            processPromise.Dispatch();
        }

        private void OnLoadingAssetsPartFail(Exception exception, CollectablesAssetBundleGrouping groupName,
                IPromise processPromise)
        {
            switch (groupName)
            {
                case CollectablesAssetBundleGrouping.HomeScreen:
                    AnalyticsModel.LogCollectablesAlbumDownloadFailed(OpenAlbum);
                    break;
                case CollectablesAssetBundleGrouping.Boxes:
                    AnalyticsModel.LogCollectablesBoxDownloadFailed();
                    break;
            }

            // Passes the failure on, which fails the download chain and so reaches
            // OnDownloadAssetsFailed.
            processPromise.ReportFail(exception);
        }

        private void OnDownloadAssetsFailed(Exception exception)
        {
            var outOfSpaceException = exception.Is<DiskOutOfSpaceException>();
            var assetError = !outOfSpaceException ? AssetError.GenericAssetError : AssetError.DeviceStorageFull;

            // Only the out-of-space case uses a dismissal handler that also sets the scheduler
            // flag.
            if (outOfSpaceException)
            {
                ThrowError(assetError, OnOutOfDiskSpaceDismissed);
            }
            else
            {
                ThrowError(assetError, AbortEnteringCollectables);
            }
        }

        private void OnOutOfDiskSpaceDismissed()
        {
            AbortEnteringCollectables();
            // The OutOfSpace flag is set after the abort has cleared DownloadsPermitted.
            AssetModel.SchedulerSetFlag(AssetBundleScheduleFlags.OutOfSpace);
        }


        /// <summary>
        /// Calls UnloadLevel for each loaded scene, checked in order lobby, game, collectables. The
        /// returned promise is that of the last one started. Lobby coroutines are stopped before
        /// the lobby unloads. With no scene loaded, it warns and returns an already dispatched
        /// promise so the callers still continue.
        /// </summary>
        private IPromise UnloadPreviousScene()
        {
            IPromise unloadPreviousSceneTask = null;

            if (AssetModel.IsLevelLoaded("lobby3d/lobby3d"))
            {
                CoroutineScheduler.Instance.StopAllCoroutineGroup(
                        CoroutineScheduler.CoroutineGroupType.LobbyGroup);
                unloadPreviousSceneTask = AssetModel.UnloadLevel("lobby3d/lobby3d");
            }

            if (AssetModel.IsLevelLoaded("game/GameScene"))
            {
                unloadPreviousSceneTask = AssetModel.UnloadLevel("game/GameScene");
            }

            if (AssetModel.IsLevelLoaded("collectables_scene/CollectablesScene"))
            {
                unloadPreviousSceneTask =
                        AssetModel.UnloadLevel("collectables_scene/CollectablesScene");
            }

            if (unloadPreviousSceneTask == null)
            {
                Log.Warn(this, $"There was no last scene somehow");
                unloadPreviousSceneTask = new Promise();
                unloadPreviousSceneTask.Dispatch();
            }

            return unloadPreviousSceneTask;
        }

        private IPromise UnloadPreviousSceneAndResources()
        {
            var promise = UnloadPreviousScene();
            // Unused bundles and jackpot updates are handled only once the scene unload resolves.
            promise.Then(UnloadUnusedBundlesAndOperations);
            return promise;
        }

        private void LoadCollectablesScene()
        {
            // Carries the album and the location stored by OnInitializeState into the collectables
            // scene.
            var payload = new OpenCollectablesPayload(OpenAlbum, _openViewLocation);
            LoadScene("collectables_scene/CollectablesScene",
                    StateMachineEvents.Triggers.ToCollectables,
                    payload);
        }

        /// <summary>
        /// Reverses the InitializePreloader setup: it restores the camera layer, re-enables album
        /// auto-sync, consumes auto-collected rewards and withdraws download permission. The
        /// current scene is unloaded before exiting.
        /// </summary>
        private void AbortEnteringCollectables()
        {
            Enable3DCamera();
            CollectablesModel.SetAutoSyncPendingAlbumsEnabled(true);
            CollectablesModel.ConsumeAndClearAutoCollectedRewards();
            AssetModel.SchedulerClearFlag(AssetBundleScheduleFlags.DownloadsPermitted);
            UnloadPreviousScene().Then(UnloadAssetsAndExitFeature);
        }

        private void UnloadAssetsAndExitFeature()
        {
            // Bundles, scheduler and unused assets are cleared only when exiting to the lobby.
            // With a game payload or current game, they are left as they are.
            if (IsExitToLobbyOnAbortEnteringCollectables)
            {
                UnloadUnusedBundles();
                AssetModel.ClearSchedulerAndAnalytics();
                AssetModel.UnloadUnusedAssets(false);
            }

            ExitCollectablesFeature();
        }

        private void ExitCollectablesFeature()
        {
            Dispatch(StateMachineEvents.Triggers.ExitCollectables, new ExitingCollectablesPayload());
        }


        private void Disable3DCamera()
        {
            // Finds the object by the tag resolved for the Camera3D setting. If none is found, the
            // camera cached earlier is still used.
            var lobby3DObject = GameObject.FindGameObjectWithTag(SelneTia.JalraTo.Mvp.Models.Assets.AssetUtility.TagSettings.GetTagByName(Tag.Camera3D));
            if (lobby3DObject != null)
            {
                _lobby3DCamera = lobby3DObject.GetComponent<Camera>();
            }

            if (_lobby3DCamera != null)
            {
                // Removes the Default layer from the culling mask instead of disabling the camera,
                // so that Enable3DCamera can add it back.
                CameraCullingMaskUtil.RemoveFromCullingMask(_lobby3DCamera, "Default");
            }
        }

        private void Enable3DCamera()
        {
            if (_lobby3DCamera != null)
            {
                CameraCullingMaskUtil.AddToCullingMask(_lobby3DCamera, "Default");
            }
        }
    }
}
