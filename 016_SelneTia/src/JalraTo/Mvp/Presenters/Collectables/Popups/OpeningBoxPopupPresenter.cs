/*
 * Drives the popup that opens one box of a tier. On state initialization it stores the payload's
 * album and tier and immediately requests the open through CollectablesModel. On success it
 * resolves the parent set of every awarded item and downloads the asset bundles for those sets.
 * IsOpenBoxCallAndAssetDownloadComplete turns true only once both the open call and that download
 * have succeeded. Failures at any stage either navigate back to the collectables entry, when a
 * lobby or game level is loaded, or restart collectables otherwise. Close and the navigation
 * methods choose their state machine trigger by the same loaded-level check and by the payload
 * source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Collectables.Assets;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Data.Collectables.Payloads.Impl;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Presenters.Collectables.Boxes;
using SelneTia.JalraTo.Mvp.Views.Collectables;
using SelneTia.JalraTo.Mvp.Views.Collectables.Boxes;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;
using SelneTia.Framework.Mvp.Models.Errors;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables.Popups {
    /// <summary>
    /// Presenter dedicated to the opening of a specific type of box. Can be reused to open subsequent different tier of boxes.<br />
    /// It has the ability to show the results of opening a box or requesting of one or more boxes if this Presenter should be the single interface for opening a tier of boxes.
    /// </summary>
    public class OpeningBoxPopupPresenter : BaseCollectablesPopupPresenter, IInitializeStateHandler<IOpenBoxPayload> {
        /// <summary>
        /// Tier being opened, set from the payload in OnInitializeState. OpenBox is the only reader
        /// that checks it for null; analytics calls and TryAndGetRemainingBoxCount dereference
        /// Value directly.
        /// </summary>
        private readonly MutableBindableProperty<IBoxTier> _boxTier = new MutableBindableProperty<IBoxTier>();
        /// <summary>
        /// Set to false at the start of every OpenBox and to true only in
        /// OnAllItemBundlesDownloaded, so it stays false if the open call or the bundle download
        /// fails.
        /// </summary>
        private readonly MutableBindableProperty<bool> _isOpenBoxCallAndAssetDownloadComplete = new MutableBindableProperty<bool>();

        /// <summary>
        /// Grows with the distinct parent sets of items from every box opened by this instance; the
        /// shown code only adds to it.
        /// </summary>
        private readonly HashSet<ISet> _awardedItemParentSets = new HashSet<ISet>();

        private IOpenedBox _openedBox;
        private object _reportFailedToConfigureViewForTier;
        private string[] _remainingBoxTierCount;
        private IAlbum _boxTierAlbum;
        private IItemFactory _itemFactory;
        private IEnumerable<bool> _newlyCollected;
        private IOpenBoxPayload _openBoxPayload;
        private object _dismissButtonBehaviour;
        /// <summary>
        /// Rejects a second concurrent OpenBox. It is set before the API call and cleared in both
        /// the success and the failure handler.
        /// </summary>
        private bool _openBoxResultPending;
        private CollectablesBoxesFactory _boxesFactory;
        private StateMachineEvents.Triggers _restartCollectablesTrigger;
        /// <summary>
        /// Set by NavigateBackToPreviousScreenPresenter, so collectables bundles are unloaded when
        /// this component is destroyed after returning to a lobby or game level.
        /// </summary>
        private bool _unloadItemBundlesOnDestroy;
        /// <summary>
        /// Marks a follow-up open made after LogBoxOpeningComplete, for analytics.
        /// OnInitializeState resets it for every new payload.
        /// </summary>
        private bool _isOpeningNextBox;
        private CollectablesAssetBundleUtil _collectablesAssetBundleUtil;


        protected override StateMachineEvents.Triggers RestartCollectablesTrigger {
            get { return StateMachineEvents.Triggers.ToCollectablesScreen; }
        }

        protected override StateMachineEvents.Triggers ExitCollectablesTrigger {
            // With a lobby or game level loaded, exiting returns to the collectables entry;
            // otherwise it goes back to the collectables screen.
            get { return IsLobbyOrGameLoaded ? StateMachineEvents.Triggers.BackToCollectablesEntry : StateMachineEvents.Triggers.ToCollectablesScreen; }
        }

        /// <summary>
        /// Not a direct reflection of the api call, instead represents if the api call has been made and boxes have been obtained. Also provides an indication that asset downloads have completed if appropriate.
        /// </summary>
        public BindableProperty<bool> IsOpenBoxCallAndAssetDownloadComplete {
            get { return _isOpenBoxCallAndAssetDownloadComplete; }
        }

        /// <summary>
        /// The tier of box to be opened
        /// </summary>
        public BindableProperty<IBoxTier> BoxTier {
            get { return _boxTier; }
        }

        /// <summary>
        /// Opened boxes obtained from calling openBox API
        /// </summary>
        public IOpenedBox OpenedBox {
            get { return _openedBox; }
        }

        public IItemFactory ItemFactory {
            // Created on first access and reused afterwards.
            get { return _itemFactory ?? (_itemFactory = new ItemFactory(AssetModel, CollectablesModel)); }
        }
        private IEnumerable<IBoxTierCount> BoxCounts {
            // Reads from the model's current album, whereas TryAndGetRemainingBoxCount reads from
            // the payload's album.
            get { return CollectablesModel.CurrentAlbum.Value.UnopenedBoxes; }
        }

        private bool IsLobbyLoaded {
            get { return AssetModel.IsLevelLoaded("lobby3d/lobby3d"); }
        }

        private bool IsGameLoaded {
            get { return AssetModel.IsLevelLoaded("game/GameScene"); }
        }

        private bool IsLobbyOrGameLoaded {
            get { return IsLobbyLoaded || IsGameLoaded; }
        }

        private bool IsAbleToOpenMoreBoxes {
            // Another box can't be opened in a row inside the game level or when the payload came
            // from CRM or a trade. Unless the game level is loaded, this dereferences
            // _openBoxPayload, so OnInitializeState must have run first.
            get { return !(IsGameLoaded || _openBoxPayload.Source == CollectablesOpenBoxLocationType.FromCrm || _openBoxPayload.Source == CollectablesOpenBoxLocationType.FromTrade); }
        }

        public bool CanOpenMoreBoxes {
            get {
                if (!IsAbleToOpenMoreBoxes) {
                    return false;
                }
                int count;
                // True only when the tier is found and at least one unopened box remains. For
                // example, a count of 0 and a missing tier both give false.
                return TryAndGetRemainingBoxCount(out count) && count > 0;
            }
        }

        public CollectablesBoxesFactory BoxesFactory {
            get { return _boxesFactory; }
        }

        public IAlbum BoxTierAlbum {
            get { return _boxTierAlbum; }
        }

        /// <summary>
        /// True if the behaviour requested here supports the close view behaviour, used for error messages to enable back navigation
        /// </summary>
        public bool DoesSourceSupportsCloseButton {
            // False before any payload arrives and for trade-sourced opens.
            get { return _openBoxPayload != null && _openBoxPayload.Source != CollectablesOpenBoxLocationType.FromTrade; }
        }

        public bool TryAndGetRemainingBoxCount(out int count) {
            // Matches by tier Id in the payload's album; if several entries share the Id, the
            // first one wins.
            IBoxTierCount boxTier = _boxTierAlbum.UnopenedBoxes.FirstOrDefault(boxTier1 => boxTier1.Id == _boxTier.Value.Id);
            if (boxTier == null) {
                Log.Warn(this, "Couldn't find box tier with id: {0} in album with id: {1}", _boxTier.Value.Id, _boxTierAlbum.Id);
                count = 0;
                return false;
            }
            count = boxTier.Count;
            return true;
        }

        protected void Awake() {
            _boxesFactory = new CollectablesBoxesFactory(CollectablesModel, AssetModel, true, true);
            // DownloadMissingSetBundles uses this helper without a null check, so it must be built
            // before any box is opened.
            _collectablesAssetBundleUtil = new CollectablesAssetBundleUtil(AssetModel, CollectablesModel);
        }

        private int GetBoxCount(IBoxTier tier) {
            IBoxTierCount boxCount = BoxCounts.FirstOrDefault(tierCount => tierCount.Id == tier.Id);
            // A tier missing from the current album counts as 0 boxes instead of failing.
            return boxCount != null ? boxCount.Count : 0;
        }

        private void OnDestroy() {
            // Bundles are unloaded only if this presenter navigated back to a lobby or game level.
            if (_unloadItemBundlesOnDestroy) {
                UnloadItemBundles();
            }
        }

        private IPromise UnloadItemBundles() {
            // Unloads every bundle tagged collectables and clears scheduler and analytics state.
            // It then returns the promise from releasing unused assets, which OnDestroy does not
            // wait on.
            AssetModel.UnloadBundlesByTag("collectables", true);
            AssetModel.ClearSchedulerAndAnalytics();
            return AssetModel.UnloadUnusedAssets(false);
        }
        #region State callbacks

        public override void OnEnterState() {
            base.OnEnterState();
            ApplicationModel.EnableUI();
        }

        public void OnInitializeState(IOpenBoxPayload payload) {
            if (payload == null) {
                throw new ArgumentNullException("payload");
            }

            // A new payload always counts as a first open for analytics, even if the previous box
            // was followed by opening the next one.
            _isOpeningNextBox = false;

            _openBoxPayload = payload;
            _boxTierAlbum = payload.Album;
            _boxTier.Value = payload.BoxTier;

            // The request is sent at once. A payload that arrives while an earlier request is
            // still pending makes OpenBox throw.
            OpenBox();
        }
        #endregion

        #region Open Box API call
        /// <summary>
        /// Opens the tier of box or boxes obtained when loaded, or if user selects a tier if requesting of a single tier is permitted.
        /// </summary>
        public void OpenBox() {
            if (_boxTier.Value == null) {
                throw new ArgumentNullException("boxTier");
            }

            // The flag is cleared by OnOpenBoxSuccess or OnOpenBoxFailed, so overlapping calls
            // fail here until one of them runs.
            if (_openBoxResultPending) {
                throw new InvalidOperationException("Open box operation already in progress!");
            }

            _openBoxResultPending = true;
            // Reset so that true from a previous open does not persist while this request and its
            // downloads run.
            _isOpenBoxCallAndAssetDownloadComplete.Value = false;

            CollectablesOpenBoxLocationType locationType = GetCollectablesOpenBoxLocationType();

            // The count is read before the open call, so it still includes the box about to be
            // opened.
            AnalyticsModel.LogCollectablesBoxOpenStarted(_boxTier.Value, GetBoxCount(_boxTier.Value), locationType);

            // The album Id comes from the model's current album, not from the payload album.
            CollectablesModel.OpenBox(CollectablesModel.CurrentAlbum.Value.Id, _boxTier.Value.Id)
                .Then(OnOpenBoxSuccess)
                .Fail(OnOpenBoxFailed);
        }

        private void OnOpenBoxSuccess(IOpenedBox openedBox) {
            _openBoxResultPending = false;
            _openedBox = openedBox;

            HashSet<ISet> parentSets = new HashSet<ISet>();
            // Every awarded item must resolve to a parent set. The first one that doesn't raises a
            // generic collectables error and returns before any bundle is downloaded.
            foreach (IItem item in openedBox.AllItems) {
                ISet parentSet;
                if (!CollectablesModel.TryGetParentSet(item, out parentSet)) {
                    UnidentifiedItemEncountered(item);
                    return;
                }
                parentSets.Add(parentSet);
            }

            // Only this box's sets are downloaded, while the running union keeps all sets seen so
            // far.
            _awardedItemParentSets.UnionWith(parentSets);
            DownloadMissingSetBundles(parentSets);
        }
        #endregion

        public void LogBoxOpeningComplete() {
            CollectablesOpenBoxLocationType locationType = GetCollectablesOpenBoxLocationType();
            AnalyticsModel.LogCollectablesBoxOpenCompleted(_boxTier.Value, OpenedBox.AdditionalDuplicatePoints, CollectablesModel.CurrentAlbum.Value.DuplicatesBalance, locationType);
            // After this, the next OpenBox reports FromOpenNextButton, unless the game level is
            // loaded.
            _isOpeningNextBox = true;
        }

        #region Set Asset Download

        private void DownloadMissingSetBundles(IEnumerable<ISet> sets) {
            AnalyticsModel.LogCollectablesBoxContentsDownloadStarted(_boxTier.Value);

            // Bundle names come from the awarded items' sets; the two false flags are passed
            // through unchanged.
            IEnumerable<string> bundles = _collectablesAssetBundleUtil.GetBundleNamesForSets(sets, false, false);
            // All collectable bundles are raised to High first, then this box's bundles to
            // Highest, so they are scheduled ahead of the rest.
            AssetModel.SetPriorityOrder(PriorityOrderEnum.High, AssetBundleCategory.Collectable, false);
            AssetModel.SetPriorityOrder(PriorityOrderEnum.Highest, bundles, true);
            
            _collectablesAssetBundleUtil.DownloadBundles(bundles)
               .Then(OnAllItemBundlesDownloaded)
               .Fail(OnItemBundleDownloadFailed);
            AssetModel.SchedulerSetFlag(AssetBundleScheduleFlags.OutOfSpace);
        }

        private void OnAllItemBundlesDownloaded() {
            // The last step of a successful open; views bound to this property can now show the
            // result.
            _isOpenBoxCallAndAssetDownloadComplete.Value = true;
            AnalyticsModel.LogCollectablesBoxContentsDownloadCompleted(_boxTier.Value);
        }
        #endregion

        #region View callbacks
        public void Close() {
            // With a lobby or game level loaded, Close goes back to the collectables entry and
            // marks bundles for cleanup. For a CRM payload it goes to the entry and re-enables
            // album auto-sync and automatic out-of-space errors. Otherwise it goes to the box
            // inventory of the payload album.
            if (IsLobbyOrGameLoaded) {
                NavigateBackToPreviousScreenPresenter();
                return;
            }

            if (_openBoxPayload.Source == CollectablesOpenBoxLocationType.FromCrm) {
                Dispatch(StateMachineEvents.Triggers.BackToCollectablesEntry, new ExitingCollectablesPayload());
                CollectablesModel.SetAutoSyncPendingAlbumsEnabled(true);
                ErrorModel.SetAutomaticOutOfSpaceErrorDisplayingAllowed(true);
                return;
            }

            NavigateToInventory();
        }

        private void NavigateBackToPreviousScreenPresenter() {
            // Read by OnDestroy to decide whether to unload collectables bundles.
            _unloadItemBundlesOnDestroy = true;

            if (IsGameLoaded) {
                // Inside the game level, the download-permitted scheduler flag is cleared before
                // leaving.
                AssetModel.SchedulerClearFlag(AssetBundleScheduleFlags.DownloadsPermitted);
            }
            AssetModel.SchedulerSetFlag(AssetBundleScheduleFlags.OutOfSpace);
            ErrorModel.SetAutomaticOutOfSpaceErrorDisplayingAllowed(true);

            Dispatch(StateMachineEvents.Triggers.BackToCollectablesEntry, new ExitingCollectablesPayload());
        }

        private void NavigateToInventory() {
            Dispatch(StateMachineEvents.Triggers.ToCollectablesBoxInventory, _boxTierAlbum);
        }

        public void NavigateToCollection() {
            if (IsLobbyOrGameLoaded) {
                // If the application awaits a restart, the entry receives an exit payload instead
                // of the album view location.
                object payload = null;

                if (ApplicationModel.IsAwaitingRestart) {
                    payload = new ExitingCollectablesPayload();
                }
                else {
                    payload = CollectablesViewLocation.Album;
                }

                Dispatch(StateMachineEvents.Triggers.BackToCollectablesEntry, payload);
            }
            else {
                // Outside lobby and game, goes straight to the album view of the payload's album.
                Dispatch(StateMachineEvents.Triggers.ToCollectablesAlbum, _boxTierAlbum);
            }
        }
        #endregion

        #region BaseView Events
        public void ReportFailedToConfigureViewForTier(Exception exception) {
            // All view failures raise the same asset error through HandleError and navigate the
            // same way; only the log message differs.
            HandleError(AssetError.GenericAssetError);
            Log.Warn(this, "Failed to configure view for tier, id {0} > name: {1} > assetId: {2} > {3}", _boxTier.Value.Id, _boxTier.Value.Name, _boxTier.Value.AssetId, ExceptionToLogStringFormat(exception));
        }

        public void OnFailedToGetBoxesUIConfigurationData(Exception exception) {
            HandleError(AssetError.GenericAssetError);
            Log.Warn(this, "Failed to load BoxesUIConfigurationData > {0}", ExceptionToLogStringFormat(exception));
        }

        public void OnCreatedItemViewsFailed(Exception exception) {
            HandleError(AssetError.GenericAssetError);
            Log.Warn(this, "Failed to create item views > {0}", ExceptionToLogStringFormat(exception));
        }

        public void OnCreatedOpenBoxFXFailed(Exception exception) {
            HandleError(AssetError.GenericAssetError);
            Log.Warn(this, "Failed to create open box FX > {0}", ExceptionToLogStringFormat(exception));
        }
        #endregion

        #region Collectables calls (error cases)
        private void OnItemBundleDownloadFailed(Exception exception) {
            AnalyticsModel.LogCollectablesBoxContentsDownloadFailed(_boxTier.Value);
            // The error popup's dismissal callback picks the destination with the same
            // loaded-level check as HandleError.
            ThrowAssetDownloadException(exception, OnAssetDownloadErrorPopupDismissed);
            Log.Warn(this, "Failed to download Collectables item bundle > {0}", ExceptionToLogStringFormat(exception));
        }

        private void OnOpenBoxFailed(Exception exception) {
            // Cleared so OpenBox can be called again after an error.
            _openBoxResultPending = false;
            HandleError(CollectablesErrorModel.GenericCollectablesError);
            Log.Warn(this, "Collectables API open box call failed > {0}", ExceptionToLogStringFormat(exception));
        }

        private void UnidentifiedItemEncountered(IItem item) {
            HandleError(CollectablesErrorModel.GenericCollectablesError);
            Log.Warn(this, "UnidentifiedItemEncountered > id: {0} > name: {1}", item.Id, item.Name);
        }

        private void HandleError(Error error) {
            // With a lobby or game level loaded, the error leads back to the previous screen;
            // otherwise collectables restart.
            if (IsLobbyOrGameLoaded) {
                ThrowError(error, NavigateBackToPreviousScreenPresenter);
            }
            else {
                ThrowErrorAndRestartCollectables(error);
            }
        }

        private void OnAssetDownloadErrorPopupDismissed() {
            if (IsLobbyOrGameLoaded) {
                NavigateBackToPreviousScreenPresenter();
            }
            else {
                RestartCollectables();
            }
        }
        #endregion

        #region Logging
        private static string ExceptionToLogStringFormat(Exception exception) {
            // Only the exception type and message are logged, not the stack trace.
            return string.Format("Exception type: {0} > ex message: {1}", exception.GetType(), exception.Message);
        }

        private CollectablesOpenBoxLocationType GetCollectablesOpenBoxLocationType() {
            // The game level check comes first. For example, a follow-up open inside the game is
            // still reported as FromSlotNotification, even when _isOpeningNextBox is true.
            if (IsGameLoaded) {
                return CollectablesOpenBoxLocationType.FromSlotNotification;
            }

            if (_isOpeningNextBox) {
                return CollectablesOpenBoxLocationType.FromOpenNextButton;
            }

            return CollectablesOpenBoxLocationType.FromBoxInventory;
        }
        #endregion
    }
}
