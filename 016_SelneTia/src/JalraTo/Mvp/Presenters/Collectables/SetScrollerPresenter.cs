/*
 * Drives a scrolling view over the sets of one album, opening on the set named in the payload it
 * is initialized with. OnInitializeState runs once per instance. It resolves the set's parent
 * album through the collectables model and only then calls InitializeState, which relies on the
 * overrides here to fill the item list from that album and to pick the starting set by id. If the
 * parent album cannot be found, an error is raised whose recovery restarts collectables, and
 * initialization stops there. Each time the state is finally entered, the presenter goes back to
 * the album if the album has an auto-collected reward to consume and none of its sets do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Data.Collectables.Payloads.Impl;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Domains.Collectables;
using IAlbum = SelneTia.CyleBex.Domains.Collectables.IAlbum;
using ISet = SelneTia.CyleBex.Domains.Collectables.ISet;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables {
    public class SetScrollerPresenter :
        ScrollerPresenter<ISet, ISetViewPayload>,
        IInitializeStateHandler<ISetViewPayload>,
        IEnterStateFinallyHandler
    {
        private IAlbum _album;
        private ISet _initialSet;
        private ISetViewPayload _setViewPayload;
        private bool _isInitialized;

        /// <summary>
        /// Resolved from the Locator on every access rather than cached, so each read reaches
        /// whatever model is registered at that moment.
        /// </summary>
        private ICashmanCollectablesModel CollectablesModel {
            get { return Locator.Get<ICashmanCollectablesModel>(); }
        }

        public IAlbum Album {
            get { return _album; }
        }

        private ISet CurrentSet {
            get { return CurrentItem; }
        }

        /// <summary>
        /// True when at least one set in the album still has an auto-collected set reward to
        /// consume; an album with no sets yields false.
        /// </summary>
        private bool HasRewardsForAnySet {
            get { return _album.Sets.Any(CollectablesModel.HasAutoCollectedSetRewardToConsume); }
        }

        private bool HasRewardForAlbum {
            get { return CollectablesModel.HasAutoCollectedAlbumRewardToConsume(_album); }
        }

        /// <summary>
        /// Example: no set rewards pending and an album reward pending gives true. Any pending set
        /// reward gives false, so the view stays on the sets while a set reward is outstanding.
        /// </summary>
        private bool ShouldNavigateToAlbumRewardCollect {
            get { return !HasRewardsForAnySet && HasRewardForAlbum; }
        }

        public void OnInitializeState(ISetViewPayload payload) {
            // Repeated initialize calls are ignored, so the first payload is kept for the life of
            // this presenter.
            if (_isInitialized) {
                return;
            }

            _isInitialized = true;
            _setViewPayload = payload;
            _initialSet = _setViewPayload.Set;
            // The album must be known before InitializeState, because FillSourceItemsList and
            // InitializedFailedMessage both read _album.
            if (!CollectablesModel.TryGetParentAlbum(_setViewPayload.Set, out _album)) {
                ThrowError(CollectablesErrorModel.GenericCollectablesError, RestartCollectables);
                Log.Warn(this, "Cannot locate parent albumConfiguration for setConfiguration with id: {0}",
                    _setViewPayload.Set.Id);
                return;
            }

            InitializeState();
        }

        private void RestartCollectables() {
            Dispatch(StateMachineEvents.Triggers.RestartCollectables, new RestartCollectablesPayload());
            CollectablesModel.SetAutoSyncPendingAlbumsEnabled(true);
        }

        // = Overrides = //

        protected override Predicate<ISet> InitialItemSelector {
            // Matches by Id, not by reference, so a different instance of the same set still
            // becomes the starting item.
            get { return set => set.Id == _initialSet.Id; }
        }

        protected override string InitializedFailedMessage {
            get {
                return string.Concat(_initialSet.Id, " not found in Album with id ", _album.Id,
                    ". Going back to Album!");
            }
        }

        protected override StateMachineEvents.Triggers BackTrigger {
            get { return StateMachineEvents.Triggers.ToCollectablesAlbum; }
        }

        // = MVP = // 
        public override ISetViewPayload InitData {
            get { return _setViewPayload; }
        }

        // = Commands = //
        public event Action<ISet> FirstVisitTooltipShown {
            // Subscriptions are forwarded to the collectables model, so handlers stay attached to
            // the model until they are removed through this event.
            add { CollectablesModel.FirstVisitTooltipShown += value; }
            remove { CollectablesModel.FirstVisitTooltipShown -= value; }
        }

        protected override void FillSourceItemsList(List<ISet> sourceItems) {
            sourceItems.AddRange(_album.Sets);
        }

        public void OnEnterStateFinally() {
            if (ShouldNavigateToAlbumRewardCollect) {
                NavigateBack();
            }
        }

        private void NavigateBack() {
            IAlbum parentAlbum;
            // The album is looked up again from the set shown now instead of reusing _album. A
            // failed lookup takes the same restart path as initialization.
            if (!CollectablesModel.TryGetParentAlbum(CurrentSet, out parentAlbum)) {
                ThrowError(CollectablesErrorModel.GenericCollectablesError, RestartCollectables);
                Log.Warn(this, "Cannot find parent album for set with id: {0}", CurrentSet.Id);
                return;
            }

            Dispatch(StateMachineEvents.Triggers.Back, parentAlbum);
        }

        public bool IsFirstVisitTooltipRequired(ISet set) {
            return !CollectablesModel.IsSetTooltipShown(set);
        }

        public void LogCollectablesSetViewClicked(ISet set) {
            AnalyticsModel.LogCollectablesSetViewClicked(set, _album);
        }
    }
}
