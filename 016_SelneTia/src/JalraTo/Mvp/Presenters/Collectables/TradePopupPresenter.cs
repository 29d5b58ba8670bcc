/*
 * Backs the popup where duplicate value is traded for a box. On initialize it takes the album and
 * sorts the album's tradeable box tiers by price. It then picks the most expensive tier the
 * current duplicate balance can afford, along with a progress value toward the next tier and the
 * balance left after the trade. A trade request goes through the collectables model; its response
 * is stored and the caller's callback is invoked, after which NavigateToTradeResult passes that
 * stored response to the result state. ShowTutorialIfRequired returns a promise that is either
 * already resolved or is resolved on the next OnEnterStateFinally call after the tutorial state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Core.Util.Timer;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Data.Collectables.Payloads.Impl;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Models.Collectables.Impl;
using SelneTia.JalraTo.Mvp.Presenters.Collectables.Boxes;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.Utilities;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Collectables;
using IAlbum = SelneTia.CyleBex.Domains.Collectables.IAlbum;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables {
    public class TradePopupPresenter :
        BaseCollectablesPopupPresenter,
        IInitializeStateHandler<IAlbum>,
        IEnterStateFinallyHandler
    {
        public event Action ReadyForView;
        
        public bool IsTutorialComplete {
            get { return CollectablesModel.IsTutorialSeen(TutorialType.Trade); }
        }

        protected override StateMachineEvents.Triggers ExitCollectablesTrigger {
            get { return StateMachineEvents.Triggers.ToCollectablesScreen; }
        }

        protected override StateMachineEvents.Triggers RestartCollectablesTrigger {
            get { return StateMachineEvents.Triggers.ToCollectablesScreen; }
        }

        // = Properties = //
        private CollectablesBoxesFactory _boxesFactory;
        private IAlbum _album;
        private IBoxTier _currentTargetBoxTier;
        private int _boxTierCount;
        private IEnumerable<IBoxTier> _tradeBoxTiers;
        private IList<IBoxTier> _boxTiers;
        private float _progressToNextTierBeforeTrade;
        private long _duplicateBalanceAfterTrade;
        private int _currentTargetBoxTierIndex;

        public IAlbum Album { get { return _album; } }
        public long DuplicateBalance { get { return CollectablesModel.CurrentDuplicatesBalance.Value; } }
        public IBoxTier CurrentTargetBoxTier { get { return _currentTargetBoxTier; } }
        public IEnumerable<IBoxTier> BoxTiers { get { return BoxTierList; } }

        /// <summary>
        /// Built once, on first read, from whatever Album holds at that point. Each key of
        /// BoxTierTradePrices is mapped to the album box tier with that id, and the list is ordered
        /// by trade price, ascending. ToDictionary throws on duplicate tier ids, and the indexer
        /// throws on a price key with no matching tier. ConfigureFromAlbum sets the album before
        /// the first read.
        /// </summary>
        private IList<IBoxTier> BoxTierList {
            get {
                if (_boxTiers == null) {
                    Dictionary<int, IBoxTier> boxTiers = Album.BoxTiers.ToDictionary(boxTier => boxTier.Id, boxTier => boxTier);
                    _boxTiers = Album.BoxTierTradePrices
                        .Select(priceById => boxTiers[priceById.Key])
                        .OrderBy(boxTier => boxTier.TradePrice)
                        .ToList();

                    // Reading BoxTiers here goes back through this getter, but _boxTiers is
                    // already set, so the cached list is returned rather than rebuilt.
                    // BoxTierCount stays 0 until the list is first built.
                    _boxTierCount = BoxTiers.Count();
                }

                return _boxTiers;
            }
        }

        public CollectablesBoxesFactory BoxesFactory {
            get {
                return _boxesFactory ??
                       (_boxesFactory =
                           new CollectablesBoxesFactory(CollectablesModel, AssetModel, true));
            }
        }

        /// <summary>
        /// True whenever the album is complete.
        /// </summary>
        public bool IsTradingForCoins { get { return _album.IsComplete; } }

        public int BoxTierCount { get { return _boxTierCount; } }
        public float ProgressToNextTierBeforeTrade { get { return _progressToNextTierBeforeTrade; } }
        /// <summary>
        /// Zero when no target tier was found, which leaves DuplicateBalanceAfterTrade equal to the
        /// balance.
        /// </summary>
        public long CurrentTargetTradePrice { get { return _currentTargetBoxTier != null ? _currentTargetBoxTier.TradePrice.Value : 0; } }
        public int CurrentTargetBoxTierIndex { get { return _currentTargetBoxTierIndex; } }
        public long DuplicateBalanceAfterTrade { get { return _duplicateBalanceAfterTrade; } }

        /// <summary>
        /// False without an album. Otherwise the album's trade availability and the shared trade
        /// timer must both allow it.
        /// </summary>
        public bool IsUserAbleToTrade {
            get {
                if (Album == null) {
                    return false;
                }
                return Album.IsTradeAvailable && IsTradeTimerComplete.Value;
            }
        }

        public BindableProperty<bool> IsTradeTimerComplete {
            get { return CollectablesModel.IsTradeTimerComplete; }
        }

        public ISharedCountdownTimer CollectablesTradeTimer {
            get { return CollectablesModel.TradeInTimer; } 
        }

        // = Runtime = //
        private Action _onTradeComplete;
        private ITradeResultResponse _tradeResultResponse;
        private bool _isUserAbleToTrade;
        private IPromise _tutorialSeenOutcome;
        private StateMachineEvents.Triggers _exitCollectablesTrigger;

        public void UserSelectedTrade(Action callback) {
            // Without a target tier (none affordable, or not yet initialized), the trade is
            // refused and collectables restart.
            if (_currentTargetBoxTier == null) {
                Log.Warn(this, "No current box tier to trade!");
                ThrowErrorAndRestartCollectables();
                return;
            }
            
            // The callback is kept until the asynchronous trade succeeds. On failure it is never
            // invoked, and a generic error restarts collectables.
            _onTradeComplete = callback;
            CollectablesModel.TradeDuplicatesValueForBox(Album.Id)
                .Then(OnTradeSuccess)
                .Fail(OnTradeFailed);
        }

        private void OnTradeSuccess(ITradeResultResponse tradeResultResponse) {
            _tradeResultResponse = tradeResultResponse;
            _onTradeComplete.Call();
        }

        public void NavigateToTradeResult() {
            // Depends on OnTradeSuccess having stored the response; before that, the dispatched
            // payload is null.
            Dispatch(StateMachineEvents.Triggers.ToCollectablesDuplicatesTradeResult, _tradeResultResponse);
        }

        private void OnTradeFailed(Exception exception) {
            ThrowErrorAndRestartCollectables(CollectablesErrorModel.GenericCollectablesError);
        }

        public void OnInitializeState(IAlbum payload) {
            ConfigureFromAlbum(payload);
            AnalyticsModel.LogTradeViewOpened(DuplicateBalance, payload.Id, TimeUtil.GetTimeStamp(payload.NextTradeTime));
            ReadyForView.Call();
        }

        private void ConfigureFromAlbum(IAlbum album) {
            _album = album;
            // _album is assigned first because the tier list and balance calculations read it. The
            // index is taken afterwards and is -1 when no target tier was chosen.
            UpdateCurrentTradeRewardTarget();
            _currentTargetBoxTierIndex = BoxTierList.IndexOf(_currentTargetBoxTier);
        }

        private void UpdateCurrentTradeRewardTarget() {
            // An album with no trade-priced tiers raises an error that navigates back, and no
            // target or progress is computed.
            if (!BoxTiers.Any()) {
                ThrowError(CollectablesErrorModel.GenericCollectablesError, NavigateBack);
                Log.Error(this, "No box tier trade prices");
                return;
            }

            _currentTargetBoxTier = SelectQualifyingBoxTierWithBalance(DuplicateBalance, out _progressToNextTierBeforeTrade);
            // Computed before the null check; with no target, the price reads as 0.
            _duplicateBalanceAfterTrade = DuplicateBalance - CurrentTargetTradePrice;
            if (_currentTargetBoxTier == null) {
                ThrowError(CollectablesErrorModel.GenericCollectablesError, NavigateBack);
                Log.Error(this, "User cannot afford to trade");
            }
        }

        /// <summary>
        /// Walks the price-ordered tiers from most to least expensive and stops at the first whose
        /// price is within the balance. The flag is true only while the most expensive tier is
        /// checked: if that tier is affordable there is no higher tier, so progress is 0 at the
        /// exact price and 1 above it. Otherwise progress is the fraction of the gap to the next
        /// tier up. Example with prices 100, 250, 500: balance 300 selects 250 with progress
        /// (300-250)/(500-250) = 0.2, balance 600 selects 500 with progress 1, and balance 50
        /// selects nothing.
        /// </summary>
        private IBoxTier SelectQualifyingBoxTierWithBalance(long balance, out float progressToNextTier) {
            bool isNextTargetFlagAndSelectedProgressAccountedInsideSelected = true;
            IBoxTier selectedBoxTier = null;
            progressToNextTier = 0;

            for (int boxTierIndex = BoxTierList.Count - 1; boxTierIndex >= 0; boxTierIndex--) {
                IBoxTier boxTier = BoxTierList[boxTierIndex];
                if (boxTier.TradePrice.HasValue && boxTier.TradePrice <= balance) {
                    selectedBoxTier = boxTier;
                    long selectedBoxTradePrice = selectedBoxTier.TradePrice.Value;

                    if (isNextTargetFlagAndSelectedProgressAccountedInsideSelected) {
                        progressToNextTier = boxTier.TradePrice == balance ? 0 : 1;
                    }
                    else {
                        long nextBoxTierTradePrice = BoxTierList[boxTierIndex + 1].TradePrice.Value;
                        progressToNextTier = (balance - selectedBoxTradePrice) /
                                             (float) (nextBoxTierTradePrice - selectedBoxTradePrice);
                    }

                    break;
                }

                isNextTargetFlagAndSelectedProgressAccountedInsideSelected = false;
            }

            // With nothing affordable, progress is measured against the cheapest tier, so balance
            // 50 against a cheapest price of 100 gives 0.5.
            if (selectedBoxTier == null) {
                progressToNextTier = balance / (float) BoxTierList.First().TradePrice.Value;
            }

            return selectedBoxTier;
        }

        public bool DoesUserQualify(IBoxTier boxTier) {
            // Compares against the album's own DuplicatesBalance rather than the model's current
            // balance. A tier without a price never qualifies.
            return boxTier.TradePrice != null && Album.DuplicatesBalance >= boxTier.TradePrice;
        }

        public void ReportGenericCollectablesError(Exception exception) {
            ThrowError(CollectablesErrorModel.GenericCollectablesError, NavigateBack);
        }

        public override void NavigateBack() {
            Dispatch(StateMachineEvents.Triggers.Back, Album);
        }

        public IPromise ShowTutorialIfRequired() {
            // When the tutorial is unseen, the pending promise is kept so OnEnterStateFinally can
            // resolve it once this state is entered again after the tutorial.
            if (IsTutorialComplete == false) {
                _tutorialSeenOutcome = new Promise();
                var payload = new TutorialPayload(TutorialType.Trade, true, TranslationKeys.COLLECTABLES_TRADE_TUTORIAL);
                Dispatch(StateMachineEvents.Triggers.ToCollectablesTutorial, payload);
                return _tutorialSeenOutcome;
            }

            // When the tutorial has been seen, the promise is resolved before it is returned, so
            // callers continue immediately.
            Promise promise = new Promise();
            promise.Dispatch();
            return promise;
        }

        public void OnEnterStateFinally() {
            if (_tutorialSeenOutcome != null) {
                _tutorialSeenOutcome.Dispatch();
                // Cleared after dispatch so that later state entries do not resolve it again.
                _tutorialSeenOutcome = null;
            }
        }

        private void OnDestroy() {
            // Pairs with the open log in OnInitializeState, using the model's balance as it stands
            // at close.
            AnalyticsModel.LogTradeViewClosed(DuplicateBalance, Album.Id, TimeUtil.GetTimeStamp(_album.NextTradeTime));
        }
    }
}
