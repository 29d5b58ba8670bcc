/*
 * Holds one collectable album: its configuration, its sets and items, box tiers, rewards and the
 * user's progress and trading status, and it enumerates as its sets. Update(IAlbumConfiguration)
 * must run before most members are read, because Id, Name, the time properties and Rewards all
 * dereference the configuration, which is null until then. Three lifecycles share the album start
 * time and end at the album, collection and trade end times. Box tier changes rebuild the
 * trade-price and qualifying-bet maps before the album re-raises them. Most other Update overloads
 * hand server data to the status object and then raise Updated.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SelneTia.CyleBex.Domains.Collectables.Collections;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;

#pragma warning disable 67

namespace SelneTia.CyleBex.Domains.Collectables.Impl
{
    internal class Album : IMutableAlbum
    {
        /// <summary>
        /// Null until the first non-null Update(IAlbumConfiguration), then replaced whole on each
        /// such update; the time properties and lifecycle lambdas always read the current one.
        /// </summary>
        private SelneTia.CyleBex.Collectables.Model.IAlbumConfiguration _albumConfiguration;

        private readonly SelneTia.CyleBex.Core.Types.ITime _time;
        private readonly SetCollection _sets;
        private readonly IMutableLifecycle _lifecycle;
        private readonly IMutableLifecycle _collectablesLifeCycle;
        private readonly IMutableLifecycle _tradeLifeCycle;
        private readonly RewardCollection _rewardsCollection = new RewardCollection();
        private readonly BoxTierCollection _boxTiers;

        private IMutableAlbumStatus _albumStatus;
        /// <summary>
        /// Maps from box tier Id to price or bet; they hold only tiers whose value is positive and
        /// are rebuilt whenever tiers are added or removed.
        /// </summary>
        private IDictionary<int, long> _boxTierTradePrices;
        private IDictionary<int, long> _boxTierQualifyingBets;
        /// <summary>
        /// Cache for AllItemsMap; it is cleared whenever a configuration update replaces the sets.
        /// </summary>
        private IDictionary<int, IMutableItem> _allItemsMap;

        public Album(ITime time, IDeferredCallFactory deferredCallFactory)
        {
            if (time == null)
            {
                throw new ArgumentNullException("time");
            }
            if (deferredCallFactory == null)
            {
                throw new ArgumentNullException("deferredCallFactory");
            }

            _time = time;
            // The lifecycles take lambdas rather than DateTime values, so each call re-reads the
            // configuration, and a later configuration update moves their bounds without
            // rebuilding them.
            _lifecycle = new Lifecycle(time,
                                       deferredCallFactory,
                                       () => StartTime,
                                       () => EndTime);
            _collectablesLifeCycle = new Lifecycle(time,
                                       deferredCallFactory,
                                       () => StartTime,
                                       () => CollectionEndTime);
            _tradeLifeCycle = new Lifecycle(time,
                                       deferredCallFactory,
                                       () => StartTime,
                                       () => TradeEndTime);
            // Only the main lifecycle is observed; completion of the collection or trade lifecycle
            // triggers nothing in this class.
            _lifecycle.Completed += OnLifecycleCompleted;
            // Each set is built with GetItemStatus, so sets resolve item ownership through this
            // album's status object rather than holding their own.
            _sets = new SetCollection(() => new Set(GetItemStatus));
            _boxTiers = new BoxTierCollection();
            Initialize();
        }

        private DateTime StartTime { get { return _albumConfiguration.StartTs; } }
        private DateTime EndTime { get { return _albumConfiguration.EndTs; } }
        private DateTime CollectionEndTime { get { return _albumConfiguration.CollectionEndTs; } }
        private DateTime TradeEndTime
        {
            // A missing trade end falls back to the start time, giving an empty trade window: with
            // a start of 10:00 and no TradeEndTs, the trade lifecycle starts and ends at 10:00.
            get { return _albumConfiguration.TradeEndTs == null ? StartTime : _albumConfiguration.TradeEndTs.Value; }
        }

        private IMutableItemStatus GetItemStatus(int itemId)
        {
            return _albumStatus.GetItemStatusForId(itemId);
        }

        /// <summary>
        /// The maps start empty rather than null, and the handlers are attached once here because
        /// the box tier collection lives for the whole album.
        /// </summary>
        private void Initialize()
        {
            _albumStatus = new AlbumStatus(_time);
            _boxTierQualifyingBets = new Dictionary<int, long>();
            _boxTierTradePrices = new Dictionary<int, long>();
            _boxTiers.BoxTiersAdded += OnBoxTiersAdded;
            _boxTiers.BoxTiersRemoved += OnBoxTiersRemoved;
        }

        /// <summary>
        /// The maps are rebuilt before the event is forwarded, so handlers that read
        /// BoxTierTradePrices already see the new tiers.
        /// </summary>
        private void OnBoxTiersAdded(IEnumerable<IBoxTier> boxTiers)
        {
            RecalculateBoxTierInfo();
            if (BoxTiersAdded != null)
            {
                BoxTiersAdded(boxTiers);
            }
        }

        private void OnBoxTiersRemoved(IEnumerable<IBoxTier> boxTiers)
        {
            RecalculateBoxTierInfo();
            if (BoxTiersRemoved != null)
            {
                BoxTiersRemoved(boxTiers);
            }
        }

        private void RecalculateBoxTierInfo()
        {
            RecalculateBoxTierTradePrices();
            RecalculateBoxTierQualifyingBets();
        }

        private void RecalculateBoxTierTradePrices()
        {
            // Tiers with a null or non-positive price are left out: tiers {1: 50, 2: null, 3: 0}
            // give {1: 50}. ToDictionary throws if two tiers share an Id.
            _boxTierTradePrices = BoxTiers.Where(boxTier => boxTier.TradePrice != null && boxTier.TradePrice.Value > 0)
                                      .ToDictionary(boxTier => boxTier.Id, boxTier => boxTier.TradePrice.Value);
        }

        private void RecalculateBoxTierQualifyingBets()
        {
            // Uses the same filter as the trade prices, so a tier whose qualifying bet is null or
            // zero has no entry.
            _boxTierQualifyingBets =
                BoxTiers.Where(boxTier => boxTier.QualifyingBet != null && boxTier.QualifyingBet.Value > 0)
                        .ToDictionary(boxTier => boxTier.Id, boxTier => boxTier.QualifyingBet.Value);
        }

        public IDictionary<int, IMutableItem> AllItemsMap
        {
            // Built on first read and rebuilt after a configuration update changes the sets.
            // ToDictionary throws if two sets hold items
            // with the same Id.
            get { return _allItemsMap ?? (_allItemsMap = AllItems.ToDictionary(item => item.Id, item => item as IMutableItem)); }
        }


        /// <summary>
        /// Album-level rewards are queued as pending before Completed fires, so handlers that query
        /// UncollectedRewards already see them.
        /// </summary>
        private void OnLifecycleCompleted()
        {
            _rewardsCollection.AddPending(Rewards);
            if (Completed != null)
            {
                Completed(Rewards);
            }
        }

        public event Action Updated;
        public event Action<IEnumerable<IReward>> Completed;
        public event Action UnopenedBoxesUpdated
        {
            // Subscriptions are stored on the status object itself, which Initialize creates once,
            // so they survive configuration updates.
            add { _albumStatus.UnopenedBoxesUpdated += value; }
            remove { _albumStatus.UnopenedBoxesUpdated -= value; }
        }

        public event Action TradeStatusUpdated
        {
            add { _albumStatus.TradeStatusUpdated += value; }
            remove { _albumStatus.TradeStatusUpdated -= value; }
        }

        public event Action ItemStatusesUpdated
        {
            add { _albumStatus.ItemStatusesUpdated += value; }
            remove { _albumStatus.ItemStatusesUpdated -= value; }
        }

        public DateTime NextTradeTime
        {
            get { return _albumStatus.TradingStatus.NextTradeTime; }
        }

        public long DuplicatesBalance
        {
            get { return _albumStatus.TradingStatus.DuplicateBalance; }
        }

        public IEnumerable<IBoxTierCount> UnopenedBoxes
        {
            get { return _albumStatus.UnopenedBoxes; }
        }

        public string CompletionMessage
        {
            get { return _albumConfiguration.CompletionMessage; }
        }

        public bool HasUncollectedRewards
        {
            // Rewards flagged Autocollect are ignored, so a list holding only such rewards reports
            // false.
            get { return UncollectedRewards.Any(r => !r.Autocollect); }
        }

        public int Id
        {
            get { return _albumConfiguration.Id; }
        }

        public int AssetId
        {
            get { return _albumConfiguration.AssetId; }
        }

        public string Name
        {
            get { return _albumConfiguration.Name; }
        }

        public ILifecycle Lifecycle
        {
            get { return _lifecycle; }
        }

        public ILifecycle CollectionLifeCycle
        {
            get { return _collectablesLifeCycle ; }
        }

        public ILifecycle TradeLifeCycle
        {
            get { return _tradeLifeCycle; }
        }

        public IEnumerable<ISet> Sets
        {
            // Returns the album itself, so enumerating Sets goes through GetEnumerator into the
            // set collection.
            get { return this; }
        }

        public IEnumerable<IBoxTier> BoxTiers
        {
            get { return _boxTiers; }
        }

        public IMutableAlbumStatus Status
        {
            get { return _albumStatus; }
        }

        public IDictionary<int, long> BoxTierTradePrices
        {
            get
            {
                if (_boxTierTradePrices == null)
                {
                    RecalculateBoxTierTradePrices();
                }
                return _boxTierTradePrices;
            }
        }

        public IDictionary<int, long> BoxTierQualifyingBets
        {
            get
            {
                if (_boxTierQualifyingBets == null)
                {
                    RecalculateBoxTierQualifyingBets();
                }
                return _boxTierQualifyingBets;
            }
        }


        /// <summary>
        /// Min throws InvalidOperationException when no tier has a positive trade price;
        /// CanAffordTrade and IsTradeAvailable report false in that case.
        /// </summary>
        public long MinTradePrice
        {
            get { return BoxTierTradePrices.Min(kvp => kvp.Value); }
        }

        public long MaxTradePrice
        {
            // Like MinTradePrice, this throws InvalidOperationException when no tier has a
            // positive trade price.
            get { return BoxTierTradePrices.Max(kvp => kvp.Value); }
        }

        public IEnumerable<IItem> AllItems
        {
            // Lazily flattens every set's items again on each enumeration; nothing is cached.
            get { return _sets.SelectMany(set => set.Items); }
        }

        public bool HasNewItems
        {
            get { return AllItems.Any(item => item.UserHasItem && !item.IsShown); }
        }

        public bool IsComplete
        {
            // An album with no items counts as complete, because All is true on an empty sequence.
            get { return AllItems.All(item => item.UserHasItem); }
        }

        public bool HasNewCompletedSet
        {
            // True only while the whole album is owned and at least one reward is uncollected,
            // Autocollect rewards included.
            get { return IsComplete && UncollectedRewards.Any(); }
        }

        public IEnumerable<IReward> Rewards
        {
            get { return _albumConfiguration.Rewards; }
        }

        public IEnumerable<IReward> AllRewards
        {
            get { return _sets.SelectMany(set => set.Rewards).Concat(Rewards); }
        }

        public float AverageProgress
        {
            // Mean of set progress: sets at 0.5 and 1.0 give 1.5 / 2 = 0.75. With no sets, the
            // float sum 0 divided by 0 gives NaN.
            get { return _sets.Sum(set => set.Progress) / _sets.Count(); }
        }

        public float CompletedSetProgress
        {
            // The cast keeps the division in floating point, so 1 completed set of 4 gives 0.25
            // rather than 0; no sets gives NaN.
            get { return _sets.Count(set => set.IsCompleted) / (float) _sets.Count(); }
        }

        public bool CanAffordTrade
        {
            // The count check short-circuits first, so MinTradePrice is only read when it cannot
            // throw. A balance of 40 against prices {1: 50, 2: 30} is enough, since the minimum is
            // 30.
            get { return BoxTierTradePrices.Count > 0 && DuplicatesBalance >= MinTradePrice; }
        }

        public bool IsTradeAvailable
        {
            // Needs the funds, a running trade lifecycle, and a reached cooldown; NextTradeTime
            // equal to now already qualifies.
            get { return CanAffordTrade && _tradeLifeCycle.State == State.Running && NextTradeTime <= _time.Now; }
        }

        public IEnumerable<IReward> UncollectedRewards
        {
            get { return _rewardsCollection.UncollectedRewards; }
        }

        public IEnumerable<IReward> CollectedRewards
        {
            get { return _rewardsCollection.CollectedRewards; }
        }

        public IEnumerable<IReward> UnlockedRewards
        {
            get { return _rewardsCollection.UnlockedRewards; }
        }

        public event Action<IEnumerable<IReward>> RewardsUnlocked
        {
            add { _rewardsCollection.RewardsUnlocked += value; }
            remove { _rewardsCollection.RewardsUnlocked -= value; }
        }

        public event Action RewardsUpdated
        {
            add { _rewardsCollection.RewardsUpdated += value; }
            remove { _rewardsCollection.RewardsUpdated -= value; }
        }

        public bool IsCollected(IReward reward)
        {
            return _rewardsCollection.IsCollected(reward);
        }

        public bool IsAvailableToCollect(IReward reward)
        {
            return _rewardsCollection.IsAvailableToCollect(reward);
        }

        public bool IsReceived(IReward reward)
        {
            return _rewardsCollection.IsReceived(reward);
        }

        public IUncollectedReward GetUncollectedReward(IReward reward)
        {
            return _rewardsCollection.GetUncollectedReward(reward);
        }

        public void Update(IEnumerable<IUncollectedReward> uncollectedRewards)
        {
            // A null or empty sequence changes nothing. The input is materialized once because it
            // is filtered twice.
            var rewards = uncollectedRewards != null ? uncollectedRewards.ToArray() : null;
            if ((rewards != null) && (rewards.Length > 0))
            {
                // Album rewards match only when LinkedId is this album's Id as a decimal string,
                // for example "42".
                var albumRewards =
                    rewards.Where(r => (r.Source == RewardSourceType.Album) &&
                                       (r.LinkedId == Id.ToString())).ToArray();
                if (albumRewards.Any())
                {
                    _rewardsCollection.Update(albumRewards);
                }
                // Set rewards are grouped by their numeric LinkedId; a LinkedId that is not an
                // integer makes int.Parse throw and stops the whole update.
                var setRewards = rewards.Where(r => r.Source == RewardSourceType.Set)
                                        .GroupBy(r => int.Parse(r.LinkedId))
                                        .ToDictionary(g => g.Key, g => g.ToArray());
                foreach (var kvp in setRewards)
                {
                    IMutableSet set;
                    // Rewards for set ids the album does not hold are dropped silently.
                    if (_sets.TryGetSet(kvp.Key, out set))
                    {
                        set.Update(kvp.Value);
                    }
                }
            }
        }

        public void Update(IEnumerable<IReward> rewardTemplates)
        {
            _rewardsCollection.Update(rewardTemplates);
        }

        public void Collect(IEnumerable<IReward> rewards)
        {
            _rewardsCollection.Collect(rewards);
        }

        public event Action<IEnumerable<IBoxTier>> BoxTiersAdded;
        public event Action<IEnumerable<IBoxTier>> BoxTiersRemoved;

        public event Action<IEnumerable<IReward>> SetCompleted
        {
            add { _sets.SetCompleted += value; }
            remove { _sets.SetCompleted -= value; }
        }

        public event Action<IEnumerable<ISet>> SetsAdded
        {
            add { _sets.SetsAdded += value; }
            remove { _sets.SetsAdded -= value; }
        }

        public event Action<IEnumerable<ISet>> SetsRemoved
        {
            add { _sets.SetsRemoved += value; }
            remove { _sets.SetsRemoved -= value; }
        }

        public event Action<IEnumerable<IItem>> ItemsAdded
        {
            add { _sets.ItemsAdded += value; }
            remove { _sets.ItemsAdded -= value; }
        }

        public event Action<IEnumerable<IItem>> ItemsRemoved
        {
            add { _sets.ItemsRemoved += value; }
            remove { _sets.ItemsRemoved -= value; }
        }

        /// <summary>
        /// A null configuration is ignored and leaves everything as it was. The new configuration
        /// is stored first because the reward update, AllItems and the lifecycle bounds all read
        /// it.
        /// </summary>
        public void Update(IAlbumConfiguration data)
        {
            if (data == null)
            {
                return;
            }

            _albumConfiguration = data;
            Update(_albumConfiguration.Rewards);
            // A null Sets keeps the current sets. The item map is cleared after the sets change,
            // so its next read rebuilds from the new items, and the status is then told which
            // items exist.
            if (data.Sets != null)
            {
                _sets.Update(data.Sets, this);
                _allItemsMap = null;
                _albumStatus.Update(AllItems);
            }
            if (data.BoxTiers != null)
            {
                // Tier changes go through the collection's events, which rebuild the price and bet
                // maps before the lifecycles restart.
                _boxTiers.Update(data.BoxTiers, true);
            }
            // The lifecycles are re-initialized only after the configuration and tiers are in
            // place, so they pick up the new start and end times; Updated comes last, when all
            // state is consistent.
            _lifecycle.Init();
            _collectablesLifeCycle.Init();
            _tradeLifeCycle.Init();
            if (Updated != null)
            {
                Updated();
            }
        }

        public void Update(SelneTia.CyleBex.Collectables.Model.ITradingStatus tradingStatus)
        {
            _albumStatus.Update(tradingStatus);
            if (Updated != null)
            {
                Updated();
            }
        }

        public void Update(IOpenedBoxResponse openBoxUpdate)
        {
            _albumStatus.Update(openBoxUpdate);
            if (Updated != null)
            {
                Updated();
            }
        }

        public void Update(IBoxesResponse boxes)
        {
            // The tier list is applied before the box status, and both come before Updated; a null
            // Boxes throws before anything changes.
            _boxTiers.Update(boxes.Boxes.BoxTiers, true);
            _albumStatus.Update(boxes);
            if (Updated != null)
            {
                Updated();
            }
        }

        public void Update(IBoxDeliveryFayePush boxDeliveryFayePush)
        {
            _albumStatus.Update(boxDeliveryFayePush);
            if (Updated != null)
            {
                Updated();
            }
        }

        public void Update(IItemsStatusResponse itemsStatusResponse)
        {
            // Item changes from this response are applied as incremental (isAbsoluteUpdate false);
            // that call raises Updated, and the rewards are applied after it.
            Update(itemsStatusResponse.ItemUpdates, false);
            Update(itemsStatusResponse.Rewards);
        }

        public void Update(IDictionary<int, SelneTia.CyleBex.Collectables.Model.ItemState> itemUpdates, bool isAbsoluteUpdate)
        {
            _albumStatus.Update(itemUpdates, isAbsoluteUpdate);
            if (Updated != null)
            {
                Updated();
            }
        }

        public void Update(IUserAlbumStatus albumStatus)
        {
            // Items the server status omits are written back into the incoming map as
            // ItemState.UNCOLLECTED before the update, so an absent item reads as not owned rather than
            // keeping its old state. This changes the caller's albumStatus.Items in place.
            var tmpItemsToCompare = AllItems.Select(item => item.Id).Except(albumStatus.Items.Keys).ToArray();
            foreach (var id in tmpItemsToCompare)
            {
                albumStatus.Items[id] = ItemState.UNCOLLECTED;
            }
            _albumStatus.Update(albumStatus);
        }

        public void Update(ITradeResultResponse tradeResultUpdate)
        {
            // Only the status object is updated here, and no Updated event is raised.
            _albumStatus.Update(tradeResultUpdate);
        }

        public IEnumerator<ISet> GetEnumerator()
        {
            return _sets.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Detaches the handlers this album attached in the constructor and Initialize, and
        /// disposes the main lifecycle.
        /// </summary>
        public void Dispose()
        {
            _lifecycle.Completed -= OnLifecycleCompleted;
            _lifecycle.Dispose();
            _boxTiers.BoxTiersAdded -= OnBoxTiersAdded;
            _boxTiers.BoxTiersRemoved -= OnBoxTiersRemoved;
        }

        public override string ToString()
        {
            // Each set's text goes on its own line. The start and end times are formatted with the
            // current culture's long date and short time patterns.
            var setsString = "\n" + string.Join("\n", _sets.Select(x => x.ToString()).ToArray());
            return
                string.Format(
                    "[Album id: {0}]\n{{\n name: {1}\n assetId: {2}\n sets: {3}\n rewards: {4}\n uncollectedRewards: {5}\n startTime: {6}\n endTime: {7}\n}}",
                    Id,
                    Name,
                    AssetId,
                    setsString,
                    Rewards,
                    UncollectedRewards,
                    string.Format("{0} {1}", StartTime.ToLongDateString(), StartTime.ToShortTimeString()),
                    string.Format("{0} {1}", EndTime.ToLongDateString(), EndTime.ToShortTimeString()));
        }
    }
}
