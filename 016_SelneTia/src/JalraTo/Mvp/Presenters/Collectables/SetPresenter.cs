/*
 * Presents the items of one set and drives its reveal flow. A payload comes either from
 * AssignInitialSetViewPayload followed by LoadInitialPayload, or through LoadSetAssets.
 * LoadSetAssets marks the presenter as awaiting and dispatches to the set preloader; the payload
 * then arrives in OnInitializeState. Entering the state while still awaiting means the preloader
 * returned without one. A cached payload fills Items, resolves the parent album and logs the
 * opening. When reveals finish, a pending auto-collected reward dispatches the reward state;
 * IsSetCompleteAndRewardsCollected turns true only once reveals are done, every item is shown and
 * no reward remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Collectables.Assets;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Data.Collectables.Payloads.Impl;
using SelneTia.JalraTo.Data.Collectables.Sets;
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Views.Collectables;
using SelneTia.JalraTo.Mvp.Views.Collectables.Boxes;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.Framework.Mvp.Models.Errors;
using StateMachineEvents;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables {
    /// <summary>
    /// Presenter assisting the view required to reveal items within a specific set.
    /// </summary>
    public class SetPresenter : BaseCollectablesPopupPresenter, IInitializeStateHandler<ISetViewPayload> {
        private readonly MutableBindableProperty<IEnumerable<IItem>> _items = new MutableBindableProperty<IEnumerable<IItem>>();

        private readonly MutableBindableProperty<bool> _isSetCompleteAndRewardsCollected =
            new MutableBindableProperty<bool>();

        /// <summary>
        /// Copied from the payload, so OnItemRevealsComplete can clear it without changing the
        /// payload's own list.
        /// </summary>
        private readonly List<int> _itemsToReveal = new List<int>();

        /// <summary>
        /// Set to true by UpdateFromPayload when the payload has nothing to reveal, or by
        /// OnItemRevealsComplete.
        /// </summary>
        private bool _revealSequenceComplete;

        private ISetViewPayload _setViewPayload;

        private IAlbum _album;

        private SetViewConfigurationLoader _setViewConfigurationLoader;

        private IItemFactory _itemFactory;

        /// <summary>
        /// True from LoadSetAssets until OnInitializeState accepts a payload or OnEnterState runs
        /// without one. While it is false, OnInitializeState ignores payloads.
        /// </summary>
        private bool _isAwaitingSetPayload;

        private bool _isSetCompleteAndRewardCollected;

        public event Action ReceivedExistingPayload;
        public event Action LoadedWithoutPayload;

        public BindableProperty<bool> IsSetCompleteAndRewardsCollected {
            get { return _isSetCompleteAndRewardsCollected; }
        }

        public IItemFactory ItemFactory {
            get {
                // Built lazily with Async disabled, then reused.
                return _itemFactory ?? (_itemFactory = new ItemFactory(AssetModel, CollectablesModel) {Async = false});
            }
        }

        public bool HasSetPayload {
            get { return _setViewPayload != null; }
        }

        public ISet Set {
            // Dereferences the payload, so it fails before one is cached; check HasSetPayload
            // first.
            get { return _setViewPayload.Set; }
        }

        public ISetAssetCollection SetAssetCollection {
            get { return _setViewPayload.SetAssetCollection; }
        }

        public IEnumerable<int> ItemsToReveal {
            get { return _itemsToReveal; }
        }

        public BindableProperty<IEnumerable<IItem>> Items {
            get { return _items; }
        }

        public IPromise<ISetViewConfiguration> GetSetViewConfiguration() {
            // Needs the loader created in Awake and a cached payload, which Set reads.
            return _setViewConfigurationLoader.LoadConfiguration(Set, false, true);
        }

        /// <summary>
        /// If all items have been revealed and shown AND the set has no reward left to consume.
        /// <br/>Returns true/false
        /// </summary>
        private bool IsSetCompleteAndRewardCollected {
            get {
                // For example, reveals done, every item shown and no auto-collected reward left
                // gives true. A pending reward keeps it false; in that case
                // EvaluateRewardsReadyToCollect moves to the reward state instead.
                return _revealSequenceComplete &&
                    _setViewPayload != null &&
                    _setViewPayload.Set.Items.All(item => item.IsShown) &&
                    !HasRewardForSet;
            }
        }

        private void Awake() {
            _setViewConfigurationLoader = new SetViewConfigurationLoader(AssetModel, CollectablesModel);
        }

        private bool IsAlreadyPresentingSet(ISet set) {
            // Compares by set Id, so a new payload object for the same set counts as already
            // presented.
            return _setViewPayload != null && set != null && set.Id == _setViewPayload.Set.Id;
        }

        #region State callbacks
        /// <summary>
        /// Checks if awaiting state is true, if not => UpdateViewOnEnterState() <br/>
        /// If awaiting SetPayload...
        /// - Set false
        /// - TriggerAction
        /// </summary>
        public override void OnEnterState() {
            base.OnEnterState();
            // Still awaiting on entry means no payload came after LoadSetAssets. The flag is
            // cleared and LoadedWithoutPayload is raised instead of refreshing the completion
            // state.
            if (_isAwaitingSetPayload) {
                _isAwaitingSetPayload = false;
                LoadedWithoutPayload.Call();
            }
            else {
                UpdateViewOnEnterState();
            }
        }

        /// <summary>
        /// _isAwaitingSetPayload = false; <br/>
        /// Checks if payload is ~ already presenting Set<br/>
        /// - TRUE:  TriggerAction <br/>
        /// - FALSE: CachePayload & Update View
        /// </summary>
        /// <param name="payload"></param>
        public void OnInitializeState(ISetViewPayload payload) {
            // Payloads are accepted only after LoadSetAssets; any others are dropped.
            if (!_isAwaitingSetPayload) {
                return;
            }

            _isAwaitingSetPayload = false;
            // For the set already shown, the cache and view stay as they are. Only the opening is
            // logged again and ReceivedExistingPayload is raised.
            if (IsAlreadyPresentingSet(payload.Set)) {
                LogCollectablesSetViewOpened(Set, _album);
                ReceivedExistingPayload.Call();
                return;
            }

            CachePayload(payload);
            UpdateFromPayload();
        }

        /// <summary>
        /// Cache Payload
        /// </summary>
        /// <param name="payload">TypeOf ISetViewPayload</param>
        private void CachePayload(ISetViewPayload payload) {
            _setViewPayload = payload;
            // Cleared before copying, so reveals from a previous set never mix with this one.
            _itemsToReveal.Clear();
            _itemsToReveal.AddRange(_setViewPayload.ItemsToReveal);
        }
        
        /// <summary>
        /// UpdateFromPayload
        /// </summary>
        public void LoadInitialPayload () {
            // Does nothing unless AssignInitialSetViewPayload has cached a payload first.
            UnityEngine.Debug.Log("***** SetPresenter LoadInitialPayload ");
            UpdateFromPayload();
        }
        #endregion

        /// <summary>
        /// If reveal all are done => true <br/>
        /// If !HasSetPayload; return<br/>
        /// Update the view <br/>
        /// If !TryGetParentAlbum... => Error | the parent albumConfigNotFound<br/>
        /// Set item list|value
        /// </summary>
        private void UpdateFromPayload() {
            UnityEngine.Debug.Log("UpdateFromPayload ");
            if (!HasSetPayload) {
                return;
            }

            // An empty ItemsToReveal counts as already revealed, so the set can count as complete
            // right away.
            _revealSequenceComplete = !_setViewPayload.ItemsToReveal.Any();
            UpdateViewOnUpdatePayload();

            // The completion state was refreshed just before this lookup. If the lookup fails,
            // Items keeps its old value and no opening is logged.
            if (!CollectablesModel.TryGetParentAlbum(Set, out _album)) {
                ThrowError(CollectablesErrorModel.GenericCollectablesError, true);
                Log.Warn(this, "Cannot locate parent albumConfiguration for setConfiguration with id: {0}", Set.Id);
                return;
            }
            _items.Value = Set.Items;
            LogCollectablesSetViewOpened(Set, _album);
        }
        #region  view callbacks

        /// <summary>
        /// Checks if set is complete => true || false <br/>
        /// </summary>
        private void UpdateViewOnUpdatePayload() {
            CheckSetComplete();
        }

        /// <summary>
        /// Checks if Set is complete and reward or rewards are collected
        /// => isSetCompleteAndRewardsCollected.Value = true | false
        /// </summary>
        private void UpdateViewOnEnterState() {
            CheckSetComplete();
        }
        /// <summary>
        /// Checks if the the set and/or its reward has been collected
        /// </summary>
        private void CheckSetComplete() {
            _isSetCompleteAndRewardsCollected.Value = IsSetCompleteAndRewardCollected;
        }

        /// <summary>
        ///  Dispatch state machine trigger events and log collectables activity
        /// </summary>
        public override void NavigateBack() {
            Dispatch(StateMachineEvents.Triggers.Back, _album);
            LogCollectablesSetViewClosed(Set, _album);
        }

        public void OnItemRevealsComplete() {
            // Marks reveals done and empties the list, then checks for a pending reward to
            // dispatch.
            _revealSequenceComplete = true;
            _itemsToReveal.Clear();
            EvaluateRewardsReadyToCollect();
        }

        public void ReportLoadingAssetsFailed() {
            ThrowError(AssetError.GenericAssetError, NavigateBack);
        }

        /// <summary>
        /// Checks if this set has rewards which are ready to collect
        /// </summary>
        private bool HasRewardForSet {
            get { return HasSetPayload && CollectablesModel.HasAutoCollectedSetRewardToConsume(Set); }
        }

        /// <summary>
        /// Checks if the reveal sequence is complete and the set has a reward ready to collect
        /// </summary>
        public bool IsSetRewardReadyToCollect {
            // For example, once reveals are done and an auto-collected reward is still to consume,
            // this is true and EvaluateRewardsReadyToCollect dispatches the reward state.
            get { return HasSetPayload && _revealSequenceComplete && HasRewardForSet; }
        }

        /// <summary>
        /// Evaluate if rewards are ready to collect=true, then dispatch and return true.
        /// </summary>
        /// <returns></returns>
        private bool EvaluateRewardsReadyToCollect() {
            if (IsSetRewardReadyToCollect) {
                Dispatch(StateMachineEvents.Triggers.ToCollectablesSetCompleteReward, Set);
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        ///  Load set assets tells the state machine to dispatch the CollectablesSetPreloader payload
        /// </summary>
        /// <param name="set"></param>
        public void LoadSetAssets(ISet set) {
            // Set before dispatching, so the payload the preloader later delivers to
            // OnInitializeState is accepted.
            _isAwaitingSetPayload = true;
            SetPreloaderPayload payload = new SetPreloaderPayload(set, false);
            Dispatch(Triggers.ToCollectablesSetPreloader, payload);
        }

        /// <summary>
        ///  Cache Payload
        /// </summary>
        /// <param name="payload">TypeOf ISetViewPayload</param>
        public void AssignInitialSetViewPayload(ISetViewPayload payload) {
            CachePayload(payload);
        }

        public bool IsFirstVisitSpeechBubbleRequired {
            get {
                // The first-visit bubble stays required until RegisterTooltipClosed records the
                // set in the model.
                return HasSetPayload && Set != null && !CollectablesModel.IsSetTooltipShown(Set);
            }
        }

        public void RegisterTooltipClosed() {
            if (HasSetPayload) {
                CollectablesModel.RegisterTooltipShown(Set);
            }
        }

        #region Logging
        protected void LogCollectablesSetViewOpened(ISet set, IAlbum album) {
            AnalyticsModel.LogCollectablesSetViewOpened(set, album);
        }

        protected void LogCollectablesSetViewClosed(ISet set, IAlbum album) {
            AnalyticsModel.LogCollectablesSetViewClosed(set, album);
        }
        #endregion
    }
}
