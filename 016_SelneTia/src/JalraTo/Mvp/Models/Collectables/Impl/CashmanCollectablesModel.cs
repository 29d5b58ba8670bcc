/*
 * Tracks one current collectables album for the player and republishes its figures (duplicates
 * balance, next trade time, unopened box count, whether collection and trading are running) as
 * bindable properties on top of the base collectables model. Each time the base model reports
 * updated collectables, the active album is picked from AlbumsMap and stored as pending. If
 * auto-sync is on, it is then made current, and the per-album event handlers move from the old
 * album to the new one. Rewards that item updates report as already collected are cached and later
 * consumed into the wallet's display balance. Season-scoped tooltip and tutorial stores are
 * created lazily and recreated when the season id changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core.Data;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Core.Util.Timer;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using SelneTia.Framework.Mvp.Models.Collectables;
using SelneTia.Framework.Mvp.Models.Collectables.Impl;
using SelneTia.Framework.Mvp.Models.Locale;
using SelneTia.Framework.Mvp.Models.Notifications;
using SelneTia.Framework.Mvp.Models.Wallet;
using SelneTia.Framework.Utilities.Collectables;

namespace SelneTia.JalraTo.Mvp.Models.Collectables.Impl
{
    /// <summary>
    /// Reset, Subscribe/Unsubscribe and OnCollectablesUpdated extend the base model's flow. Each
    /// calls the base at a fixed point relative to the album subscription work, so keep that order
    /// when changing them.
    /// </summary>
    public class CashmanCollectablesModel : CollectablesModel, ICashmanCollectablesModel
    {
        /// <summary>
        /// Two rewards are equal only when both are non-null, both carry a non-null LinkedId, the
        /// ids match and the Source matches; a reward with a null LinkedId never compares equal.
        /// </summary>
        private static readonly IEqualityComparer<IUncollectedReward> KeyComparer = new UncollectedRewardComparer();

        /// <summary>
        /// Static, so it is shared by every instance; it is filled on the first read of Time from a
        /// core singleton.
        /// </summary>
        private static ITime _time;

        // Trade-in Timer --------------------------
        private CollectablesTradeInTimer _tradeInTimer;

        // Box Collect Animation Related ------------
        private readonly HashSet<IUncollectedReward> _autoCollectedRewards = new HashSet<IUncollectedReward>(KeyComparer);

        /// <summary>
        /// True only while the current album's collection lifecycle is Running; updated from that
        /// lifecycle's state changes.
        /// </summary>
        private readonly MutableBindableProperty<bool> _isCollectionFeatureEnabled = new MutableBindableProperty<bool>();
        /// <summary>
        /// True only while the current album's trade lifecycle is Running; updated from that
        /// lifecycle's state changes.
        /// </summary>
        private readonly MutableBindableProperty<bool> _isTradingFeatureEnabled = new MutableBindableProperty<bool>();

        /// <summary>
        /// Set false whenever the trade-in timer is restarted and true by the timer's completion
        /// callback.
        /// </summary>
        private readonly MutableBindableProperty<bool> _tradeTimerComplete = new MutableBindableProperty<bool>();

        private readonly MutableBindableProperty<IAlbum>      _currentAlbum             = new MutableBindableProperty<IAlbum>();
        private readonly MutableBindableProperty<long>        _currentUnopenedBoxesCount = new MutableBindableProperty<long>();
        /// <summary>
        /// Any change to this value fires OnNextTradeTimeUpdated (hooked in Subscribe), which
        /// restarts the trade-in timer when an album is current.
        /// </summary>
        private readonly MutableBindableProperty<DateTime>    _currentNextTradeTime     = new MutableBindableProperty<DateTime>();
        private readonly MutableBindableProperty<long>        _currentDuplicatesBalance = new MutableBindableProperty<long>();

        /// <summary>
        /// Stays null until the first read of CollectablesExclusionPolicy, which then stores
        /// DefaultExclusionPolicy here.
        /// </summary>
        private ICollectablesExclusionPolicy _currentCollectablesExclusionPolicy;

        /// <summary>
        /// When false, UpdateNextPendingAlbum only records the pending album and leaves the current
        /// album in place until auto-sync is turned back on.
        /// </summary>
        private bool _isAutoSyncPendingAlbumsEnabled = true;

        /// <summary>
        /// Configured from init data in OnInitData; it excludes the user when the settings carry no
        /// collectables base API path.
        /// </summary>
        private readonly ICollectablesExclusionPolicy DefaultExclusionPolicy = new DefaultCollectablesExclusionPolicy();

        /// <summary>
        /// Season-scoped store, null until ValidateSetTooltipShownStore creates it; it is replaced
        /// on a season change and nulled on Reset.
        /// </summary>
        private SetTooltipShownStore _setTooltipShownStore;

        /// <summary>
        /// Raised with the set only after the tooltip store has recorded it, so it never fires when
        /// no valid store exists.
        /// </summary>
        public event Action<ISet> FirstVisitTooltipShown;

        /// <summary>
        /// Season-scoped store managed the same way as the tooltip store, through
        /// ValidateTutorialStateStore.
        /// </summary>
        private CollectablesTutorialStateStore _tutorialStateStore;

        public CashmanCollectablesModel() { }

        // Enables auto switching to the next pending album's details page before the album starts if we happen to
        // be viewing a completed album
        private IAlbum _pendingActiveAlbum;

        /// <summary>
        /// Changed only by SetCurrentGamePayload and ClearCurrentGamePayload; this model only
        /// stores it.
        /// </summary>
        private ICurrentGamePayload _currentGamePayload;

        public float LastAlbumScrollPosition { get; set; }

        public ICollectablesExclusionPolicy CollectablesExclusionPolicy
        {
            get
            {
                // Lazily falls back to the default policy, so the getter never returns null.
                return this._currentCollectablesExclusionPolicy ?? (this._currentCollectablesExclusionPolicy = this.DefaultExclusionPolicy);
            }

            set
            {
                // Replacing the policy is allowed only when the debug console is enabled;
                // otherwise the setter throws before changing anything.
                if (!ApplicationConfigurationStorage.Instance.DebugConsoleEnabled)
                {
                    throw new InvalidOperationException();
                }

                // Assigning null restores the default policy, and accessibility is recomputed at
                // once so the new exclusion takes effect.
                this._currentCollectablesExclusionPolicy = value ?? this.DefaultExclusionPolicy;
                this.EvaluateIsFeatureAccessible();
            }
        }

        private IAssetModel AssetModel
        {
            // Looked up through the ModelLocator on every read, not cached.
            get { return ModelLocator.Get<IAssetModel>(); }
        }

        private ActionsModel ActionsModel
        {
            get { return this.Get<ActionsModel>(); }
        }

        private static ITime Time
        {
            get
            {
                return _time ?? (_time = CoreTechSingleton.GetOrAddSingletonObject<ITime>(() => new SelneTia.CyleBex.Core.Types.Time()));
            }
        }

        public ISharedCountdownTimer TradeInTimer
        {
            get
            {
                if (this._tradeInTimer == null)
                {
                    // Created on first read. Until then OnNextTradeTimeUpdated finds no timer to
                    // restart, so trade-time changes before that read start nothing.
                    this._tradeInTimer = CreateTradeInTimer();
                }
                return this._tradeInTimer;
            }
        }

        public BindableProperty<bool> IsTradeTimerComplete
        {
            get { return this._tradeTimerComplete; }
        }

        public bool HasCurrentAlbum
        {
            get { return this.CurrentAlbum.Value != null; }
        }

        public IDictionary<int, long> CurrentDuplicatesTradePrices
        {
            // Null when no album is current, so callers must handle null; the same holds for
            // BoxTierQualifyingBets and CurrentUnopenedBoxes.
            get { return this.HasCurrentAlbum ? this.CurrentAlbum.Value.BoxTierTradePrices : null; }
        }

        public IDictionary<int, long> BoxTierQualifyingBets
        {
            get { return this.HasCurrentAlbum ? this.CurrentAlbum.Value.BoxTierQualifyingBets : null; }
        }

        public BindableProperty<long> CurrentDuplicatesBalance
        {
            get { return this._currentDuplicatesBalance; }
        }

        public IEnumerable<IBoxTierCount> CurrentUnopenedBoxes
        {
            get { return this.HasCurrentAlbum ? this.CurrentAlbum.Value.UnopenedBoxes : null; }
        }

        public TimeSpan CurrentTimeUntilNextTrade
        {
            // Negative once the next trade time has passed: NextTradeTime 10:00 with Now 10:05
            // gives minus five minutes. It is zero when no album is current.
            get { return this.HasCurrentAlbum ? this.CurrentAlbum.Value.NextTradeTime - Time.Now : TimeSpan.Zero; }
        }

        public BindableProperty<bool> IsCollectionFeatureEnabled
        {
            get { return this._isCollectionFeatureEnabled; }
        }

        public BindableProperty<bool> IsTradingFeatureEnabled
        {
            get { return _isTradingFeatureEnabled; }
        }

        public BindableProperty<long> CurrentUnopenedBoxesCount
        {
            get { return this._currentUnopenedBoxesCount; }
        }

        public BindableProperty<IAlbum> CurrentAlbum
        {
            get { return this._currentAlbum; }
        }

        private bool HasPendingActiveAlbum
        {
            get { return this._pendingActiveAlbum != null; }
        }
       
        private bool IsAlbumSyncRequired
        {
            // Compares references, not ids, so it is also true when exactly one side is null; a
            // null pending album with a current album set leads a sync to clear the current album.
            get { return this._currentAlbum.Value != this._pendingActiveAlbum;  }
        }

        private INotificationsModel NotificationsModel
        {
            get { return ModelLocator.Get<INotificationsModel>(); }
        }

        private IWalletModel WalletModel
        {
            get { return ModelLocator.Get<IWalletModel>(); }
        }

        private ILocaleModel LocaleModel
        {
            get { return ModelLocator.Get<ILocaleModel>(); }
        }

        private bool CalculateFeatureAccessible()
        {
            // An excluded user never has access. Before the first collectables response arrives
            // the feature counts as accessible; afterwards the season must not have ended and the
            // model data must be valid. For example: not excluded, response received, season ended
            // gives false.
            return !this.CollectablesExclusionPolicy.IsExcluded
                && (!this.IsInitialCollectablesResponseReceived || (!this.HasSeasonEnded && this.IsModelDataValid));
        }

        protected override void EvaluateIsFeatureAccessible()
        {
            bool isFeatureAccessibleForUser = this.CalculateFeatureAccessible();
            // Writes the result into the base model's bindable, so bound views update on every
            // re-evaluation.
            IsFeatureAccessibleForUser.Set(isFeatureAccessibleForUser);
        }

        private void OnFeatureEnabledForUserChanged(bool enabled)
        {
            // The new value is ignored; the full accessibility check is rerun instead.
            this.EvaluateIsFeatureAccessible();
        }

        private void PublishBoxDeliveryNotifications(IBoxDeliveryFayePush boxDeliveryInfo)
        {
            // Since we know JalraTo ony has one album active at a time, this should be safe.
            // Otherwise, we'd need to map iterate over lookup and find the corresponding album
            if (CurrentAlbum.Value != null && CurrentAlbum.Value.Id == boxDeliveryInfo.AlbumId)
            {
                // Yields null when the current album has no tier with the pushed tier id; the
                // notification is still queued with that null tier.
                IBoxTier boxTier = CurrentAlbum.Value.BoxTiers.FirstOrDefault(boxTier1 => boxTier1.Id == boxDeliveryInfo.TierId);
                var notification = new SelneTia.JalraTo.Mvp.Models.Notifications.Impl.BoxDeliveryNotification(CurrentAlbum.Value, boxTier, boxDeliveryInfo.BoxSourceType);

                // Only deliveries for the current album are queued; pushes for any other album id
                // are dropped here.
                NotificationsModel.Queue(notification);
            }
        }

        public override void Reset()
        {
            // Album handlers are detached first, while the current album and AlbumsMap still hold
            // the albums they were attached to. This also sets the current album to null.
            this.ClearCurrentAlbumSubscriptions();
            this.UnsubscribeFromAlbumLifecycleStateChanges();

            // Local state is restored to defaults only after the base reset, so the base logic
            // runs against the old values.
            base.Reset();

            this._autoCollectedRewards.Clear();

            this.IsFeatureAccessibleForUser.Set(false);
            this._isAutoSyncPendingAlbumsEnabled = true;
            this._tradeTimerComplete.Value = false;
            this._currentAlbum.Value = null;
            this._currentUnopenedBoxesCount.Value = 0;
            // A default DateTime equals DateTime.MinValue, the same value an album-less
            // trade-status update writes.
            this._currentNextTradeTime.Value = new DateTime();
            this._currentDuplicatesBalance.Value = 0;

            this._tutorialStateStore = null;
            this._setTooltipShownStore = null;            
        }

        protected override void CacheBoxTier(IBoxTier boxTier)
        {
            base.CacheBoxTier(boxTier);

            if (boxTier.IsLiveOps)
            {
            }
        }

        protected override void Subscribe()
        {
            // Every handler added here is removed in Unsubscribe, so the two must be called in
            // matching pairs to avoid duplicate handlers.
            base.Subscribe();

            this._currentNextTradeTime.OnChange += this.OnNextTradeTimeUpdated;
            this.IsFeatureEnabledForUser.OnChange += this.OnFeatureEnabledForUserChanged;

            BoxDelivered += this.PublishBoxDeliveryNotifications;
        }

        protected override void Unsubscribe()
        {
            base.Unsubscribe();

            this._currentNextTradeTime.OnChange -= this.OnNextTradeTimeUpdated;
            this.IsFeatureEnabledForUser.OnChange -= this.OnFeatureEnabledForUserChanged;

            BoxDelivered -= this.PublishBoxDeliveryNotifications;
        }

        protected override void OnCollectablesUpdated()
        {
            // Lifecycle handlers come off the albums held before the refresh and go back on the
            // albums present after it, so no album keeps a stale handler.
            this.UnsubscribeFromAlbumLifecycleStateChanges();

            base.OnCollectablesUpdated();

            // Accessibility is re-evaluated before the pending album is chosen, so the new state
            // is already in place if the current album changes.
            this.EvaluateIsFeatureAccessible();
            this.UpdateNextPendingAlbum();
            this.SubscribeToAlbumLifecycleStateChanges();
        }
        
        /// <summary>
        /// Resolves only from the local cache of auto-collected rewards and does not call the
        /// server. A SetCompleted reward whose LinkedId equals the set id as a string (id 42
        /// matches "42") consumes it and succeeds; otherwise the promise fails. Either way the
        /// promise is settled before it is returned.
        /// </summary>
        public override IPromise CollectSetRewards(ISet set)
        {
            var outcome = new Promise();
         
            if (HasAutoCollectedSetRewardToConsume(set))
            {
                ConsumeSetAutoCollectedReward(set);
                outcome.Dispatch();
            }
            else
            {
                outcome.ReportFail(new Exception(string.Format("No set rewards to collect for set id: {0}", set.Id)));
            }

            return outcome;
        }

        /// <summary>
        /// Album version of CollectSetRewards: it matches an AlbumCompleted reward whose LinkedId
        /// equals the album id string and settles the promise before returning it.
        /// </summary>
        public override IPromise CollectAlbumRewards(IAlbum album)
        {
            var outcome = new Promise();

            if (HasAutoCollectedAlbumRewardToConsume(album))
            {
                ConsumeAlbumAutoCollectedReward(album);
                outcome.Dispatch();
            }
            else
            {
                outcome.ReportFail(new Exception(string.Format("No album rewards to collect for album id: {0}", album.Id)));
            }

            return outcome;
        }

        protected override void OnInitData(IInitData initData)
        {
            base.OnInitData(initData);
            
            // The default policy is configured even when a debug override is active, so the
            // default is correct if the override is later set to null.
            this.DefaultExclusionPolicy.Configure(initData);

            this.EvaluateIsFeatureAccessible();
        }

        #region Album Lifecycle Handling
        private void UnsubscribeFromAlbumLifecycleStateChanges()
        {
            // A no-op when AlbumsMap is null; removing a handler that was never added has no
            // effect in C#.
            if (this.AlbumsMap == null)
            {
                return;
            }

            foreach (IAlbum album in this.AlbumsMap.Values)
            {
                album.Lifecycle.StateChanged -= this.OnAlbumLifecycleStateChanged;
            }
        }

        private void SubscribeToAlbumLifecycleStateChanges()
        {
            if (this.AlbumsMap == null)
            {
                return;
            }

            foreach (IAlbum album in this.AlbumsMap.Values)
            {
                album.Lifecycle.StateChanged += this.OnAlbumLifecycleStateChanged;
            }
        }

        /// <summary>
        /// Subscribed on every album in AlbumsMap, not only the current one. Running and Ended
        /// trigger a new pick of the active album; Unknown, Pending and Completed are ignored; any
        /// other value throws.
        /// </summary>
        private void OnAlbumLifecycleStateChanged(State state)
        {
            switch (state)
            {
                case State.Unknown:
                case State.Pending    :
                case State.Completed  :
                    break;

                case State.Running    :
                    this.UpdateNextPendingAlbum();
                    break;
                case State.Ended      :
                    this.UpdateNextPendingAlbum();
                    break;

                default:
                    throw new ArgumentOutOfRangeException("state", state, null);
            }
        }
        #endregion

        #region Album Data
        public void SetAutoSyncPendingAlbumsEnabled(bool isAutoSyncEnabled)
        {
            // Only a real change has effect. Turning sync on while a pending album exists syncs at
            // once; turning it off leaves the current album untouched.
            if (this._isAutoSyncPendingAlbumsEnabled != isAutoSyncEnabled)
            {
                this._isAutoSyncPendingAlbumsEnabled = isAutoSyncEnabled;
                
                if (this._isAutoSyncPendingAlbumsEnabled && this.HasPendingActiveAlbum)
                {
                    SyncCurrentWithPendingAlbum();
                }
            }
        }

        private void UpdateNextPendingAlbum()
        {
            if (this.AlbumsMap == null)
            {
                return;
            }

            // The pending album is recorded even with auto-sync off, so
            // SetAutoSyncPendingAlbumsEnabled(true) can apply it later.
            IAlbum currentActiveAlbum = CollectablesUtility.SelectActiveAlbum(this.AlbumsMap.Values);
            this._pendingActiveAlbum  = currentActiveAlbum;

            if (!this._isAutoSyncPendingAlbumsEnabled)
            {
                return;
            }

            this.SyncCurrentWithPendingAlbum();
        }

        private void SyncCurrentWithPendingAlbum()
        {
            // Subscriptions move only when the pending album differs by reference. The duplicates,
            // trade-time and box-count mirrors are refreshed in both cases.
            if (this.IsAlbumSyncRequired)
            {
                this.ManageAlbumSubscriptions(this._pendingActiveAlbum);
            }

            this.OnCurrentAlbumTradeStatusUpdated();
            this.OnCurrentAlbumUnopenedBoxesUpdated();
        }

        /// <summary>
        /// Handlers come off the old album before going on the new one. The collection and trading
        /// flags are primed by calling their handlers with the new album's current states, since
        /// StateChanged only reports later changes. With null, both flags keep their last values.
        /// </summary>
        private void ManageAlbumSubscriptions(IAlbum newAlbum)
        {
            if (this.CurrentAlbum.Value != null)
            {
                this.CurrentAlbum.Value.TradeStatusUpdated                     -= this.OnCurrentAlbumTradeStatusUpdated;
                this.CurrentAlbum.Value.UnopenedBoxesUpdated                   -= this.OnCurrentAlbumUnopenedBoxesUpdated;
                this.CurrentAlbum.Value.Lifecycle.StateChanged                 -= this.OnCurrentAlbumLifecycleStateChanged;
                this.CurrentAlbum.Value.CollectionLifeCycle.StateChanged       -= this.OnCollectionLifecycleStateChanged;
                this.CurrentAlbum.Value.TradeLifeCycle.StateChanged            -= this.OnTradingLifecycleStateChanged;
            }

            if (newAlbum != null)
            {
                newAlbum.TradeStatusUpdated               += this.OnCurrentAlbumTradeStatusUpdated;
                newAlbum.UnopenedBoxesUpdated             += this.OnCurrentAlbumUnopenedBoxesUpdated;
                newAlbum.Lifecycle.StateChanged           += this.OnCurrentAlbumLifecycleStateChanged;
                newAlbum.CollectionLifeCycle.StateChanged += this.OnCollectionLifecycleStateChanged;
                newAlbum.TradeLifeCycle.StateChanged      += this.OnTradingLifecycleStateChanged;

                this.OnCollectionLifecycleStateChanged(newAlbum.CollectionLifeCycle.State);
                this.OnTradingLifecycleStateChanged(newAlbum.TradeLifeCycle.State);
            }

            // The current album is published only after its handlers are in place, so listeners
            // reacting to the change see the flags already set.
            this._currentAlbum.Value = newAlbum;

            this.CheckClearPendingActiveAlbum();
        }

        private void CheckClearPendingActiveAlbum()
        {
            // Compares by Id. Once the pending album has become current it is cleared, so
            // HasPendingActiveAlbum turns false and re-enabling auto-sync does not sync again.
            if (this.HasCurrentAlbum
                && this._pendingActiveAlbum != null
                && this._pendingActiveAlbum.Id == this._currentAlbum.Value.Id)
            {
                this._pendingActiveAlbum = null;
            }
        }

        private void ClearCurrentAlbumSubscriptions()
        {
            this.ManageAlbumSubscriptions(null);
        }

        private void OnCurrentAlbumLifecycleStateChanged(State state)
        {
            // Any state change of the current album's main lifecycle reruns the accessibility
            // check.
            this.EvaluateIsFeatureAccessible();
        }

        private void OnCollectionLifecycleStateChanged(State state)
        {
            this._isCollectionFeatureEnabled.Set(state == State.Running);
        }

        private void OnTradingLifecycleStateChanged(State state)
        {
            this._isTradingFeatureEnabled.Set(state == State.Running);
        }

        private void OnCurrentAlbumTradeStatusUpdated()
        {
            if (this.HasCurrentAlbum)
            {
                var currentAlbum = this._currentAlbum.Value;
                this._currentDuplicatesBalance.Value = currentAlbum.DuplicatesBalance;
                // Writing the trade time fires OnNextTradeTimeUpdated, which restarts the trade-in
                // timer for the current album.
                this._currentNextTradeTime.Value = currentAlbum.NextTradeTime;
            }
            else
            {
                this._currentDuplicatesBalance.Value = 0;
                this._currentNextTradeTime.Value     = DateTime.MinValue;
            }
        }

        private void OnCurrentAlbumUnopenedBoxesUpdated()
        {
            if (this.HasCurrentAlbum)
            {
                var currentAlbum = this._currentAlbum.Value;
                // Adds the counts of all tiers: tiers holding 2 and 3 boxes give 5. An empty list
                // gives 0.
                this._currentUnopenedBoxesCount.Value = currentAlbum.UnopenedBoxes.Sum(unopenedBoxCount => unopenedBoxCount.Count);
            }
            else
            {
                this._currentUnopenedBoxesCount.Value = 0;
            }
        }

        #endregion

        #region Item/Sets Data Handling
        public override IPromise<IItemsStatusResponse> UpdateItems(int albumId, IEnumerable<int> itemIds)
        {
            var outcome = new Promise<IItemsStatusResponse>();

            // Wraps the base call. On success, collected rewards are cached before the data is
            // forwarded, so a caller's continuation can already find them with
            // HasAutoCollected...ToConsume. Failures are passed on unchanged. data.Rewards must be
            // non-null, because Any is called on it.
            base.UpdateItems(albumId, itemIds)

                .Then(data =>
                {
                    if (data.Rewards.Any())
                    {
                        CacheAutoCollectedRewardUnlocked(data.Rewards);
                    }

                    outcome.Dispatch(data);
                })
                .Fail(outcome.ReportFail);


          
            return outcome;
        }
        #endregion

        #region Box Collection
        private void CacheAutoCollectedRewardUnlocked(IEnumerable<IUncollectedReward> updateItemRewards)
        {
            // Only rewards flagged Collected are kept; UnionWith skips any that are equal under
            // KeyComparer to an entry already held.
            var autoCollectedRewards = updateItemRewards.Where(AutoCollectedUncollectedRewardSelector);
            this._autoCollectedRewards.UnionWith(autoCollectedRewards);
        }

        public bool HasAutoCollectedAlbumRewardToConsume(IAlbum album)
        {
            var linkedIdFromAlbum = album.Id.ToString();
            // The album id is turned into a string because cached rewards carry their link as a
            // string.
            return this.HasAutoCollectedReward(RewardSourceType.AlbumCompleted, linkedIdFromAlbum);
        }

        public bool HasAutoCollectedSetRewardToConsume(ISet set)
        {
            var linkedIdFromSet = set.Id.ToString();
            return this.HasAutoCollectedReward(RewardSourceType.SetCompleted, linkedIdFromSet);
        }

        private bool HasAutoCollectedReward(RewardSourceType rewardSourceType, string linkedId)
        {
            var uncollectedRewardSelector = UncollectedRewardSelectorFunctor(rewardSourceType, linkedId);
            // A linear scan that matches Source and LinkedId with the predicate; the set's
            // comparer is not used for this lookup.
            return this._autoCollectedRewards.FirstOrDefault(uncollectedRewardSelector) != null;
        }

        private bool ConsumeAlbumAutoCollectedReward(IAlbum album)
        {
            return this.ConsumeAutoCollectedReward(RewardSourceType.AlbumCompleted, album.Id.ToString());
        }

        private bool ConsumeSetAutoCollectedReward(ISet set)
        {
            return this.ConsumeAutoCollectedReward(RewardSourceType.SetCompleted, set.Id.ToString());
        }

        /// <summary>
        /// Returns true only when a matching reward was found and removed. Its value is added to
        /// the display balance before removal. No match logs a warning and returns false.
        /// </summary>
        private bool ConsumeAutoCollectedReward(RewardSourceType sourceType, string linkedId)
        {
            var uncollectedRewardSelector = UncollectedRewardSelectorFunctor(sourceType, linkedId);
            var foundUncollectedReward = this._autoCollectedRewards.FirstOrDefault(uncollectedRewardSelector);
            bool removed = false;

            if (foundUncollectedReward != null)
            {
                this.ConsumeReward(foundUncollectedReward.Item);
                removed = this._autoCollectedRewards.Remove(foundUncollectedReward);
            }
            else
            {
                Log.Warn(this, "No Reward with source {0} and linkedId {1} to consume", sourceType, linkedId);
            }
            return removed;
        }

        private void ConsumeReward(IReward reward)
        {
            if (reward == null)
            {
                return;
            }

            // Only Coins rewards that carry a long value change anything, and only the wallet's
            // display balance. Null rewards and all other types are ignored.
            switch (reward.Type)
            {
                case RewardType.Coins:

                    var creditsReward = reward as IReward<long>;
                    if (creditsReward != null)
                    {
                        WalletModel.IncrementDisplayBalance(creditsReward.Value);
                    }
                        break;
            }
        }

        public void ConsumeAndClearAutoCollectedRewards()
        {
            // A fresh user balance is requested from the server before the cached rewards are
            // applied locally to the display balance.
            this.RequestUpdatedUserServerBalance();

            // consume the auto-collected rewards
            foreach (var uncollectedReward in this._autoCollectedRewards)
            {
                this.ConsumeReward(uncollectedReward.Item);
            }

            // The cache is emptied only after the loop, since a HashSet cannot be changed while it
            // is being enumerated.
            this._autoCollectedRewards.Clear();
        }

        private void RequestUpdatedUserServerBalance()
        {
            // Asks for user data in a game update call; the response is not awaited or handled
            // here.
            CoreTechContext.Atlas.GameUpdateCall(new GameUpdateRequest()
            {
                User = true,
            });
        }

        public string RandomCollectablesLoadingMessage()
        {
            // With an int range the upper bound is exclusive, so with three keys the index is 0, 1
            // or 2; the enum key's name is what gets translated.
            int randomIndex = UnityEngine.Random.Range(0, _collectablesLoadingMessageOptions.Length);
            return this.LocaleModel.Translate(_collectablesLoadingMessageOptions[randomIndex].ToString());
        }

        public ICurrentGamePayload CurrentGamePayload {
            get { return _currentGamePayload; }
        }

        public void SetCurrentGamePayload(ICurrentGamePayload currentGamePayload)
        {
            this._currentGamePayload = currentGamePayload;
        }

        public void ClearCurrentGamePayload()
        {
            this._currentGamePayload = null;
        }
        #endregion

        #region Trade In

        private void OnNextTradeTimeUpdated(DateTime nextTradeTime)
        {
            // The pushed time is not used; the timer is restarted only when an album is current.
            if (this.HasCurrentAlbum)
            {
                this.ResetTradeInTimer();
            }
        }

        private CollectablesTradeInTimer CreateTradeInTimer()
        {
            // Disposes any earlier timer so only one exists at a time.
            if (this._tradeInTimer != null)
            {
                ((IDisposable)this._tradeInTimer).Dispose();
            }

            var displayFormat = new TimerDisplayFormat(
                TimerDisplayFormat.TimeFormatTemplateInDays,
                TimerDisplayFormat.TimeFormatTemplateInHours);

            // The timer receives this model and calls OnTradeInTimerComplete when it runs out; it
            // is formatted with day and hour templates.
            return new CollectablesTradeInTimer(
                this,
                displayFormat,
                this.OnTradeInTimerComplete);
        }

        private void ResetTradeInTimer()
        {
            // The flag is cleared first so bound views show the timer as running until it
            // completes again.
            this._tradeTimerComplete.Value = false;

            if (this._tradeInTimer != null)
            {
                this._tradeInTimer.Restart();
            }
        }

        private void OnTradeInTimerComplete()
        {
            this._tradeTimerComplete.Value = true;
        }

        #endregion

        #region Collectable Utils
        /// <summary>
        /// Keeps only rewards the server already marked as collected.
        /// </summary>
        private static readonly Func<IUncollectedReward, bool> AutoCollectedUncollectedRewardSelector = uncollectedReward => uncollectedReward.Collected;

        /// <summary>
        /// Curried: the source type and linked id are fixed first and return a predicate that needs
        /// both to match exactly, with ordinal string equality.
        /// </summary>
        private static readonly Func<RewardSourceType, string, Func<IUncollectedReward, bool>> UncollectedRewardSelectorFunctor =
                (rewardSourceType, linkedId) =>
                    reward => reward.Source == rewardSourceType && reward.LinkedId == linkedId;


        /// <summary>
        /// Season id in, new store out; ValidateSeasonVersionedData calls these whenever a store
        /// must be created for the current season.
        /// </summary>
        private static readonly Func<int, SetTooltipShownStore> _setToolTipStoreCreator = seasonId => new SetTooltipShownStore(seasonId);
        private static readonly Func<int, CollectablesTutorialStateStore> _tutorialStateStoreCreator = seasonId => new CollectablesTutorialStateStore(seasonId);

        /// <summary>
        /// The loading message is picked at random from these keys, so adding a key here widens the
        /// choice without other changes.
        /// </summary>
        private static readonly TranslationKeys[] _collectablesLoadingMessageOptions =
        {
            TranslationKeys.COLLECTABLES_LOADING_COLLECTABLES_01,
            TranslationKeys.COLLECTABLES_LOADING_COLLECTABLES_02,
            TranslationKeys.COLLECTABLES_LOADING_COLLECTABLES_03,
        };

        #endregion

        #region Tooltips
        public void RegisterTooltipShown(ISet set)
        {
            // Records the set and raises FirstVisitTooltipShown only when a valid season store
            // exists.
            if(this.ValidateSetTooltipShownStore())
            {
                this._setTooltipShownStore.RegisterTooltipShown(set);
                this.FirstVisitTooltipShown.Call(set);
            }
        }

        public bool IsSetTooltipShown(ISet set)
        {
            // With no valid store the tooltip counts as already shown, so callers do not display
            // it.
            if (!ValidateSetTooltipShownStore())
            {
                return true;
            }

            return this._setTooltipShownStore.IsSetTooltipShown(set);
        }

        private bool ValidateSetTooltipShownStore()
        {
            return ValidateSeasonVersionedData(ref this._setTooltipShownStore, _setToolTipStoreCreator);
        }
        #endregion

        #region Tutorial
        private bool ValidateTutorialStateStore()
        {
            return ValidateSeasonVersionedData(ref this._tutorialStateStore, _tutorialStateStoreCreator);
        }

        public bool IsTutorialSeen(TutorialType tutorialType)
        {
            // With no valid store the tutorial counts as seen, so it is not shown.
            if (!this.ValidateTutorialStateStore())
            {
                return true;
            }

            return this._tutorialStateStore.IsTutorialSeen(tutorialType);
        }

        public void RegisterTutorialSeen(TutorialType tutorialType)
        {
            // Nothing is recorded when there is no valid season store.
            if (this.ValidateTutorialStateStore())
            {
                this._tutorialStateStore.RegisterTutorialSeen(tutorialType);
            }
        }
        #endregion

        #region Season Related
        /// <summary>
        /// Returns true only when data exists for the current season. An unconfigured season
        /// returns false without touching the data. A null season deletes the stored data and
        /// clears the field through the ref. Missing data, or data from another season id, is
        /// replaced by a new store for the current id that is saved at once. For example, data for
        /// season 5 while Season.Id is 6 gets a new store for 6.
        /// </summary>
        private bool ValidateSeasonVersionedData<TSeasonVersionedSerializableData>(
            ref TSeasonVersionedSerializableData                                                  data,
            Func<int, TSeasonVersionedSerializableData>                                                  dataCreator)
            where TSeasonVersionedSerializableData : ISeasonVersionedData, IPlayerPrefsSerializableData
        {
            // Season has never been configured. We should return false
            if (!Season.IsConfigured)
            {
                return false;
            }

            // If there is no season, delete existing data if any
            if (Season == null)
            {
                if (data != null)
                {
                    data.Delete();
                    data = default(TSeasonVersionedSerializableData);
                }
                return false;
            }

            // Check if a new data creation is needed
            // This happens for the first time when season is configured and the seasonid doesn't match.
            bool needsToCreateNewData = (data == null && Season != null);

            // When season changes mid way, resulting in seasonId veing changed, a new data should be created
            bool seasonIdMismatch = (data != null && Season != null && data.SeasonId != Season.Id);

            if (needsToCreateNewData || seasonIdMismatch)
            {
                data = dataCreator(Season.Id);
                // Saved immediately, so the stored data for the new season exists even if nothing
                // is registered later.
                data.Save();
            }

            return (data != null);
        }
        #endregion

        #region Test
        protected override void DeleteCollectablesAssetsFromDisk()
        {
            // Unloads asset bundles tagged "collectables", then deletes the cached collectables
            // data.
            this.AssetModel.UnloadBundlesByTag("collectables", true);
            CacheUtility.DeleteCollectables();
        }

        #endregion

        #region Collectables Exclusion Policy

        /// <summary>
        /// The exclusion used when no debug override is set. IsExcluded stays false until Configure
        /// runs.
        /// </summary>
        private sealed class DefaultCollectablesExclusionPolicy : ICollectablesExclusionPolicy
        {
            private bool _isExcluded;

            public DefaultCollectablesExclusionPolicy()
            {
            }

            public bool IsExcluded
            {
                get { return this._isExcluded; }
            }

            public void Configure(IInitData initData)
            {
                // A null or empty collectables base API path excludes the user.
                this._isExcluded = string.IsNullOrEmpty(initData.Settings.CollectablesBaseApiPathUrl);
            }
        }

        private sealed class UncollectedRewardComparer : IEqualityComparer<IUncollectedReward>
        {
            /// <summary>
            /// Null rewards and null linked ids never match, even against the same reference.
            /// </summary>
            public bool Equals(IUncollectedReward x, IUncollectedReward y)
            {
                var xLinkedUd = x != null ? x.LinkedId : null;
                var yLinkedUd = y != null ? y.LinkedId : null;

                return xLinkedUd != null
                    && yLinkedUd != null
                    && xLinkedUd == yLinkedUd
                    && x.Source  == y.Source;
            }

            public int GetHashCode(IUncollectedReward obj)
            {
                // The hash comes from UncollectedRewardId, or 0 when that is null.
                return obj.UncollectedRewardId ?? 0;
            }
        }

        #endregion
    }
}
