/*
 * Prepares a collectables set for display. It pauses other collectable downloads, loads the shared
 * rarity assets, then loads the set's view configuration and its assets, reports newly collected
 * items to the parent album, and finally dispatches to the set view. PerformLoadingProcessInternal
 * adds two processes to the caller's group, and the item update starts only after the load process
 * succeeds. Each loading stage lives in a nested ProcessGroup, and a failure in any stage is
 * forwarded to the outcome of the process that encloses it. The loaded collection and the ids
 * gathered at initialization are kept in fields and passed on in the SetViewPayload.
 */
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.JalraTo.Collectables.Assets;
using SelneTia.JalraTo.Data.Assets;
using SelneTia.JalraTo.Data.Collectables.Items;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Data.Collectables.Sets;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Models.User;
using SelneTia.JalraTo.Mvp.Views.Collectables;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables.Loading
{
    public class SetAssetDownloadPreloaderPresenter :
        AbstractCollectablesAssetDownloadPreloaderPresenter<ISetPreloaderPayload>
    {
        /// <summary>
        /// Loaded through LoadAsset with AssetModel; GetItemRarityConfigurationDatabase passes
        /// async and useCache, which both default to true.
        /// </summary>
        private readonly ItemRarityConfigurationsDatabaseLoadableAsset _itemRarityConfigurationDatabaseAsset
            = new ItemRarityConfigurationsDatabaseLoadableAsset();

        private ISetAssetCollection _setAssetCollection;
        /// <summary>
        /// Ids of the set's items that were in COLLECTED state at initialization.
        /// RequiresShowingLoadingSpinner, AddUpdateItemsProcess and NavigateToSet all read this
        /// array, so GatherItemsToReveal must run before any of them.
        /// </summary>
        private int[] _itemsToReveal;
        private SetViewConfigurationLoader _setViewConfigurationLoader;

        protected override StateMachineEvents.Triggers RestartCollectablesTrigger
        {
            get { return StateMachineEvents.Triggers.ToCollectablesScreen; }
        }
        
        protected override StateMachineEvents.Triggers ExitCollectablesTrigger
        {
            get { return StateMachineEvents.Triggers.ToCollectablesScreen; }
        }
        
        private ISet Set { get { return GenericPayload.Set; } }

        /// <summary>
        /// Used only after a set download failure. It goes back to the album when the payload asks
        /// for that, and otherwise to the new-set album.
        /// </summary>
        private StateMachineEvents.Triggers ReturnToPreviousStateTrigger
        {
            get
            {
                return GenericPayload.ReturnToAlbum
                    ? StateMachineEvents.Triggers.OpenCollectableAlbum
                    : StateMachineEvents.Triggers.ToCollectablesNewSetAlbum;
            }
        }
        
        protected override void Dispose()
        {
            // Base cleanup runs first. The collectable category paused in
            // PerformLoadingProcessInternal is then resumed whether loading succeeded or failed.
            base.Dispose();
            
            UnpauseAllCollectablesDownloads();
        }

        protected override void InitializeStateInternal(ISetPreloaderPayload payload)
        {
            // The loader needs AssetModel and CollectablesModel, so it is built here rather than
            // at field initialization; RequestSetAssets relies on it being non-null.
            _setViewConfigurationLoader = new SetViewConfigurationLoader(AssetModel, CollectablesModel);

            GatherItemsToReveal();
        }

        protected override bool RequiresShowingLoadingSpinner()
        {
            // Shows the spinner when the base class requires one, or when at least one item is to
            // be revealed. For example, a set with two collected items forces the spinner even if
            // the base returns false.
            return
                // Subclass
                base.RequiresShowingLoadingSpinner()
                // This
                || 
                _itemsToReveal.Any();
        }

        protected override void PerformLoadingProcessInternal(ProcessGroup processGroup)
        {
            // Pauses the whole Collectable category so other bundles don't compete.
            // RequestSetAssets later unpauses only this set's bundles.
            OtherCollectablesAssetDownloadsPaused(true);
            
            var loadProcess = processGroup.Add();
            AddSetLoadProcess(loadProcess);
            
            // The update process is added to the group up front so the group waits for it. Its
            // work starts only when the load outcome succeeds; if the load fails, no update is
            // attempted.
            var updateItemProcess = processGroup.Add();
            loadProcess.OutCome.Then(() => AddUpdateItemsProcess(updateItemProcess));
        }

        protected override bool HasAssetsOnDisk()
        {
            return CollectablesAssetBundleUtil.HasSetAssetBundles(Set, true);
        }

        protected override void OnLoadingSuccess()
        {
            NavigateToSet();
        }

        private void UnpauseAllCollectablesDownloads()
        {
            OtherCollectablesAssetDownloadsPaused(false);
        }

        private void OtherCollectablesAssetDownloadsPaused(bool paused)
        {
            AssetModel.SetPaused(paused, AssetBundleCategory.Collectable);
        }

        private void GatherItemsToReveal()
        {
            _itemsToReveal = Set.Items.Where(item => item.State == ItemState.COLLECTED)
                .Select(item => item.Id)
                .ToArray();
        }

        private void OnAssetsLoaded(ISetAssetCollection setAssetCollection, IPromise processPromise)
        {
            // Stores the collection for NavigateToSet and logs completion before resolving the
            // process, so the collection is set by the time the group can succeed.
            _setAssetCollection = setAssetCollection;
            
            AnalyticsModel.LogCollectablesSetDownloadCompleted(Set);
            
            processPromise.Dispatch();
        }

        private void OnLoadingSetAssetsFailed(System.Exception exception, IPromise groupOutcome)
        {
            // Re-enables the UI before the error is raised. The error's callback returns to the
            // previous state, and the failure is then reported to the process outcome.
            ApplicationModel.EnableUI();

            AnalyticsModel.LogCollectablesSetDownloadFailed(Set);
            ThrowAssetDownloadException(exception, ReturnToPreviousState);
            
            groupOutcome.ReportFail(exception);
        }

        private void OnUpdateCollectablesItemsFailed(System.Exception ex, IPromise processPromise)
        {
            // Raises an error that restarts the collectables flow, then fails the update process.
            ThrowErrorAndRestartCollectables();
            
            processPromise.ReportFail(ex);
        }

        private void NavigateToSet()
        {
            ApplicationModel.EnableUI();
            
            var payload = new SetViewPayload(Set, _setAssetCollection, _itemsToReveal);
            
            Dispatch(StateMachineEvents.Triggers.ToCollectablesSet, payload);
        }

        private void ReturnToPreviousState()
        {
            Dispatch(ReturnToPreviousStateTrigger);
        }

        private void AddSetLoadProcess(ProcessGroup.Process preloadProcess)
        {
            // Logs the start, then maps the preload promise onto this process: success stores the
            // collection and failure runs the error path.
            AnalyticsModel.LogCollectablesSetDownloadStarted(Set);
            
            PreloadAssetsForSet(Set)
                .Then(setAssetCollection => OnAssetsLoaded(setAssetCollection, preloadProcess.OutCome))
                .Fail(ex => OnLoadingSetAssetsFailed(ex, preloadProcess.OutCome));
        }
        
        private IPromise<ISetAssetCollection> PreloadAssetsForSet(ISet set)
        {
            // Runs a two-step group in which the set assets are requested only after the shared
            // assets succeed. A failure anywhere in the group rejects the returned promise, and
            // the set step's collection resolves it. Init is called only after all callbacks are
            // wired.
            var promise = new Promise<ISetAssetCollection>();
            var preloadSetProcess = new ProcessGroup();
            
            // Load Common Block
            ProcessGroup.Process loadSharedBlock = preloadSetProcess.Add();
            // LoadSharedItemAssets returns its own group outcome, so this step succeeds only after
            // both the rarity database and its assets have loaded.
            LoadSharedItemAssets()
                .Then(loadSharedBlock.OutCome.Dispatch)
                .Fail(loadSharedBlock.OutCome.ReportFail);
            
            // Load Set Block
            ProcessGroup.Process<ISetAssetCollection> setAssetRequestProcess = preloadSetProcess.Add<ISetAssetCollection>();
            loadSharedBlock.OutCome.Then(
                () => RequestSetAssets(set, setAssetRequestProcess)
            );

            loadSharedBlock.OutCome.Then(() =>
            {
                UnityEngine.Debug.Log(">> LoadCommonSetProcess loaded");
            }).Fail(ex =>
            {
                UnityEngine.Debug.LogWarning(">> LoadCommonSetProcess failed: " + ex.Message);
            });
            
            setAssetRequestProcess.OutCome.Then((data) =>
            {
                UnityEngine.Debug.Log(">> SetAssetRequestProcess loaded");
            }).Fail((ex) =>
            {
                UnityEngine.Debug.LogWarning(">> SetAssetRequestProcess failed: " + ex.Message);
            });
            
            // Group failure covers both steps, so a shared-asset failure rejects the promise even
            // though the set step never starts.
            preloadSetProcess.OutCome.Fail(promise.ReportFail);
            
            setAssetRequestProcess.OutCome.Then(promise.Dispatch);

            preloadSetProcess.Init();

            return promise;
        }
        
        private void RequestSetAssets(ISet set, ProcessGroup.Process<ISetAssetCollection> setAssetRequestProcess)
        {
            // Runs a second nested group: the view configuration first, then the assets it
            // describes. The outer process receives the collection or the group's failure.
            var loadSetAssetProcessGroup = new ProcessGroup();

            var loadSetConfigProcess = loadSetAssetProcessGroup.Add<ISetViewConfiguration>();

            var bundleNames = CollectablesAssetBundleUtil.GetBundleNamesForSet(set, true, false);
            
            UnityEngine.Debug.LogFormat(">>> Requesting assets for set: {0}:\n{1}", set.Id, string.Join("\n", bundleNames.ToArray()));
            // This set's bundles get high priority before loading starts.
            AssetModel.SetPriorityOrder(PriorityOrderEnum.High, bundleNames);

            _setViewConfigurationLoader.LoadConfiguration(set, true, true)
                .Then(loadSetConfigProcess.OutCome.Dispatch)
                .Fail(loadSetConfigProcess.OutCome.ReportFail);
            
            // Lifts the category-wide pause from PerformLoadingProcessInternal for this set's
            // bundles only, so they can download while other collectables stay paused.
            AssetModel.SetPaused(false, bundleNames);

            loadSetConfigProcess.OutCome.Then((data) =>
            {
                UnityEngine.Debug.Log(">> SetViewConfigurationLoader loaded");
            }).Fail((ex) =>
            {
                UnityEngine.Debug.LogWarning(">> SetViewConfigurationLoader failed: " + ex.Message);
            });
            
            AssetModel.SchedulerSetFlag(AssetBundleScheduleFlags.OutOfSpace);
            
            var loadAssetsFromConfigProcess = loadSetAssetProcessGroup.Add<ISetAssetCollection>(); 
            loadSetConfigProcess.OutCome.Then(
                config => LoadSetAssetFromConfig(config, loadAssetsFromConfigProcess)
            );
            
            loadAssetsFromConfigProcess.OutCome.Then((data) =>
            {
                UnityEngine.Debug.Log(">> LoadSetAssetFromConfig loaded");
            }).Fail((ex) =>
            {
                UnityEngine.Debug.LogWarning(">> LoadSetAssetFromConfig failed: " + ex.Message);
            });
            
            // Any failure in the configuration or asset step fails the caller's set request
            // process.
            loadSetAssetProcessGroup.OutCome.Fail(setAssetRequestProcess.OutCome.ReportFail);
            
            // On success the caller's process receives the same collection object that
            // LoadSetAssetFromConfig built.
            loadAssetsFromConfigProcess.OutCome.Then(setAssetRequestProcess.OutCome.Dispatch);
            
            loadSetAssetProcessGroup.Init();
        }

        private void LoadSetAssetFromConfig(
            ISetViewConfiguration setConfig,
            ProcessGroup.Process<ISetAssetCollection> loadAssetsFromConfigProcess
        )
        {
            // The collection is built from the loaded configuration and dispatched itself once
            // loading finishes. The promise carries no data of its own.
            var setAssetCollection = new LoadableSetAssetCollection(AssetModel, setConfig);
            setAssetCollection.LoadAssetCollection().Then(
                    () => loadAssetsFromConfigProcess.OutCome.Dispatch(setAssetCollection)
                )
                .Fail(loadAssetsFromConfigProcess.OutCome.ReportFail);

            AssetModel.SchedulerSetFlag(AssetBundleScheduleFlags.OutOfSpace);
        }
        
        private IPromise LoadSharedItemAssets()
        {
            // Loads the rarity database, then the assets it lists, in one group. The returned
            // outcome succeeds only when both processes succeed.
            var loadSetAssetProcessGroup = new ProcessGroup();
            var loadSetConfigProcess = loadSetAssetProcessGroup.Add<ItemRarityConfigurationDatabase>();
            GetItemRarityConfigurationDatabase()
                .Then(loadSetConfigProcess.OutCome.Dispatch)
                .Fail(loadSetConfigProcess.OutCome.ReportFail);
            
            loadSetConfigProcess.OutCome.Then((data) =>
            {
                UnityEngine.Debug.Log(">> ItemRarityConfigurationDatabase loaded");
            }).Fail((ex) =>
            {
                UnityEngine.Debug.LogWarning(">> ItemRarityConfigurationDatabase failed: " + ex.Message);
            });
            
            ProcessGroup.Process loadSharedItemAssetProcess = loadSetAssetProcessGroup.Add();
            loadSetConfigProcess.OutCome.Then(
                config => LoadSharedItemAssetsFromConfig(config, loadSharedItemAssetProcess)
            );

            loadSetAssetProcessGroup.Init();
            
            return loadSetAssetProcessGroup.OutCome;
        }
        
        private void LoadSharedItemAssetsFromConfig(
            ItemRarityConfigurationDatabase configDatabase,
            ProcessGroup.Process loadSharedItemAssetProcess
        )
        {
            // Assets are loaded through a collection built from the rarity database. Its
            // completion resolves or fails the shared-asset process.
            var setAssetCollection = new MixedLoadableAssetCollection(AssetModel, configDatabase);
            setAssetCollection.LoadAssetCollection().Then(loadSharedItemAssetProcess.OutCome.Dispatch)
                .Fail(loadSharedItemAssetProcess.OutCome.ReportFail);

            loadSharedItemAssetProcess.OutCome.Then(() =>
            {
                UnityEngine.Debug.Log(">> ItemRarityAssets loaded");
            }).Fail((ex) =>
            {
                UnityEngine.Debug.LogWarning(">> ItemRarityAssets failed: " + ex.Message);
            });
        }
        
        private IPromise<ItemRarityConfigurationDatabase> GetItemRarityConfigurationDatabase(bool async = true, bool useCache = true)
        {
            return _itemRarityConfigurationDatabaseAsset.LoadAsset(AssetModel, async, useCache);
        }
        
        private void AddUpdateItemsProcess(ProcessGroup.Process updateItemProcess)
        {
            // With no collected items there is nothing to report, so the process succeeds at once.
            // Otherwise the ids are sent to the set's parent album. If no parent album is found,
            // the process fails with an exception naming the set id.
            if (_itemsToReveal.Length > 0)
            {
                if (CollectablesModel.TryGetParentAlbum(Set, out IAlbum parentAlbum))
                {
                    CollectablesModel.UpdateItems(parentAlbum.Id, _itemsToReveal)
                        .Then(data => updateItemProcess.OutCome.Dispatch())
                        .Fail(ex => OnUpdateCollectablesItemsFailed(ex, updateItemProcess.OutCome));
                }
                else
                {
                    updateItemProcess.OutCome.ReportFail(new System.Exception(string.Format("Couldn't get parent album when trying to update items for set id: {0}", Set.Id)));
                }
            }
            else
            {
                updateItemProcess.OutCome.Dispatch();
            }
        }
    }
}
