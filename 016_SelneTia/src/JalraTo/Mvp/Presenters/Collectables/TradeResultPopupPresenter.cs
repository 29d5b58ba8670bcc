/*
 * Shows the outcome of a duplicates trade. OnInitializeState keeps the trade response and converts
 * it into a TradeResult. The album is found by the response's album id, the box tier won and the
 * tier-progress upgrade are each resolved from reward-linked ids against that album's box tiers,
 * and coin rewards are combined into one value. The bound TradeResult property carries this to the
 * view, and the button either opens the won box or returns to the album.
 */
using System.Linq;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.Mvp.Presenters.Collectables.Boxes;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Domains.Collectables;
using IAlbum = SelneTia.CyleBex.Domains.Collectables.IAlbum;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables {
    public class TradeResultPopupPresenter :
        BaseCollectablesPopupPresenter,
        IInitializeStateHandler<ITradeResultResponse>
    {
        private readonly MutableBindableProperty<TradeResult> _tradeResult =
            new MutableBindableProperty<TradeResult>();

        public BindableProperty<TradeResult> TradeResult {
            get { return _tradeResult; }
        }

        // = Boxes = //
        private ITradeResultResponse _tradeResultResponse;
        private CollectablesBoxesFactory _boxesFactory;
        private IAlbum _album;

        public CollectablesBoxesFactory BoxesFactory {
            get {
                return _boxesFactory ??
                       (_boxesFactory =
                           new CollectablesBoxesFactory(CollectablesModel, AssetModel, true));
            }
        }

        // = State = //
        public void OnInitializeState(ITradeResultResponse payload) {
            // The response must be stored before conversion, since CreateTradeResultPayload and
            // GetBoxTierForRewardType read the field rather than their parameter.
            _tradeResultResponse = payload;
            _tradeResult.Value = CreateTradeResultPayload(payload);
        }

        private TradeResult CreateTradeResultPayload(ITradeResultResponse payload) {
            _album = CollectablesModel.Albums.FirstOrDefault(album => album.Id == _tradeResultResponse.AlbumId);

            // Without a matching album, the error restarts collectables and the bound result is
            // set to null.
            if (_album == null) {
                ThrowErrorAndRestartCollectables(CollectablesErrorModel.GenericCollectablesError);
                Log.Error(this, "Could not identify album with id: " + payload.AlbumId);
                return null;
            }

            // Either tier is null when the response has no reward of that type, or when its linked
            // id matches no tier in this album.
            IBoxTier tierWon = GetBoxTierForRewardType(SelneTia.CyleBex.DataContracts.RewardType.CollectableBox);
            IBoxTier tierUpgrade = GetBoxTierForRewardType(SelneTia.CyleBex.DataContracts.RewardType.BoxTierProgress);
            // Starts at 0 and is filled through the extension's out parameter from the rewarded
            // items.
            long coinRewardValue = 0;
            _tradeResultResponse.Rewarded.Select(uncollectedReward => uncollectedReward.Item).GetCoinRewardValue(out coinRewardValue);
            return new TradeResult(_album, tierWon, tierUpgrade, coinRewardValue);
        }

        private IBoxTier GetBoxTierForRewardType(SelneTia.CyleBex.DataContracts.RewardType rewardType) {
            int tierId;
            if (_tradeResultResponse.Rewarded.GetRewardLinkedId<int>(rewardType, out tierId)) {
                return _album.BoxTiers.FirstOrDefault(boxTier => boxTier.Id == tierId);
            }

            return null;
        }

        // = Commands = //
        public void OnButtonClicked() {
            // A result with a box tier goes to box opening, tagged as coming from a trade;
            // otherwise the player returns to the album view.
            if (_tradeResult.Value.BoxTier != null) {
                var payload = new OpenBoxPayload(_tradeResult.Value.Album, _tradeResult.Value.BoxTier, CollectablesOpenBoxLocationType.FromTrade);
                Dispatch(StateMachineEvents.Triggers.ToCollectablesOpenBox, payload);
            }
            else {
                Dispatch(StateMachineEvents.Triggers.ToCollectablesAlbum, _tradeResult.Value.Album);
            }
        }

        /// <summary>
        /// Shows a generic error whose dismissal returns to the album held in _album, then logs the
        /// exception's type and message.
        /// </summary>
        public void ThrowErrorAndReturnToAlbum(System.Exception exception) {
            ThrowError(CollectablesErrorModel.GenericCollectablesError, NavigateBackToAlbum);
            Log.Warn(this, "Received exception: {0} msg: {1} > Returning to Album view", exception.GetType(),
                exception.Message);
        }

        private void NavigateBackToAlbum() {
            Dispatch(StateMachineEvents.Triggers.ToCollectablesAlbum, _album);
        }

        protected override StateMachineEvents.Triggers RestartCollectablesTrigger {
            get { return StateMachineEvents.Triggers.ToCollectablesScreen; }
        }

        protected override StateMachineEvents.Triggers ExitCollectablesTrigger {
            get { return StateMachineEvents.Triggers.ToCollectablesScreen; }
        }
    }
}
