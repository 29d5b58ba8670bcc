/*
 * Base for presenters that make sure collectables asset bundles are available before moving on. On
 * state initialization it turns off auto-sync of pending albums, builds a bundle helper, and lets
 * the subclass prepare. It then builds a process group: when assets are missing, it raises the
 * download-started flag and adds a timer process that completes after two seconds. The subclass
 * adds its own loading processes, and OnLoadingSuccess runs once the group outcome succeeds.
 */
using System;
using SelneTia.JalraTo.Collectables.Assets;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.Core.Async;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables.Loading
{
    public abstract class AbstractCollectablesAssetDownloadPreloaderPresenter<T> : BaseCollectablesPresenter,
                                                                                   IInitializeStateHandler<T>,
                                                                                   ICollectablesAssetDownloadPreloaderPresenter
    {
        private T _payload;
        private const float _minDisplayTimeSeconds = 2.0f;
        private readonly MutableBindableProperty<bool> _onDownloadStarted = new MutableBindableProperty<bool>();
        private CollectablesAssetBundleUtil _collectablesAssetBundleUtil;

        protected AbstractCollectablesAssetDownloadPreloaderPresenter()
        {
        }

        protected T GenericPayload { get { return _payload; } }
        public BindableProperty<bool> OnDownloadStarted { get { return _onDownloadStarted; } }
        protected CollectablesAssetBundleUtil CollectablesAssetBundleUtil { get { return _collectablesAssetBundleUtil; } }

        public void OnInitializeState(T payload)
        {
            CollectablesModel.SetAutoSyncPendingAlbumsEnabled(false);
            _payload = payload;

            // A fresh helper is built on each initialization, before InitializeStateInternal, so
            // subclasses can use CollectablesAssetBundleUtil from there on.
            _collectablesAssetBundleUtil = new CollectablesAssetBundleUtil(AssetModel, CollectablesModel);

            InitializeStateInternal(payload);

            ProcessGroup processGroup = new ProcessGroup();

            // Evaluated before PerformLoadingProcessInternal, so any side effects of
            // HasAssetsOnDisk are in place when the subclass adds its processes.
            if (RequiresShowingLoadingSpinner())
            {
                _onDownloadStarted.Value = true;
                AddExpireTimer(processGroup);
            }

            PerformLoadingProcessInternal(processGroup);

            // The success handler is attached before the group is started with Init.
            processGroup.OutCome.Then(OnLoadingSuccess);
            processGroup.Init();
        }

        private void OnDestroy()
        {
            Dispose();
        }

        protected virtual void Dispose()
        {
        }

        protected abstract void InitializeStateInternal(T payload);
        protected abstract bool HasAssetsOnDisk();
        protected abstract void PerformLoadingProcessInternal(ProcessGroup processGroup);
        protected abstract void OnLoadingSuccess();

        protected virtual bool RequiresShowingLoadingSpinner()
        {
            return !HasAssetsOnDisk();
        }

        private void AddExpireTimer(ProcessGroup processGroup)
        {
            // The timer process gets weight 1.0, and a deferred call dispatches its outcome after
            // _minDisplayTimeSeconds (2 s), keeping the spinner from flashing for quick downloads.
            ProcessGroup.Process expireTimerProcess = processGroup.Add(1.0f);
            new SystemDeferredCall(TimeSpan.FromSeconds(_minDisplayTimeSeconds), expireTimerProcess.OutCome.Dispatch, true);
        }
    }
}
