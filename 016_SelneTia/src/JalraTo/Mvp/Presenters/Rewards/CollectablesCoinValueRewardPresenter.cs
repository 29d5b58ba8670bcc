/*
 * Drives the coin reward popup for a completed collectables set or album. The state machine
 * initializes it with one of the two. That starts the collect request on CollectablesModel and
 * publishes the coin amount through CoinRewardValue. AreRewardsCollected becomes true only when
 * the collect promise resolves. A missing coin reward or a failed collect calls
 * ThrowErrorAndRestartCollectables. Close dispatches the Back trigger, and
 * AwaitRewardCollectedThenClose delays that until collection succeeds.
 */
using SelneTia.JalraTo;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.Utilities;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Collectables;
using UnityEngine;
using Log = SelneTia.CyleBex.Core.Logging.Log;

namespace SelneTia.JalraTo.Mvp.Presenters.Rewards
{
    public sealed class CollectablesCoinValueRewardPresenter : BaseCollectablesPopupPresenter,
        IInitializeStateHandler<ISet>,
        IInitializeStateHandler<IAlbum>
    {
        /// <summary>
        /// Only one of these is set per initialization; when both are present, the set is read
        /// first.
        /// </summary>
        private ISet _set = null;
        private IAlbum _album = null;

        private IPromise _collectOutcome;
        private readonly MutableBindableProperty<bool> _areRewardsCollected = new MutableBindableProperty<bool>();
        private readonly MutableBindableProperty<long> _coinRewardValue = new MutableBindableProperty<long>();

        public BindableProperty<bool> AreRewardsCollected => _areRewardsCollected;

        private bool TryGetCoinReward(out long value)
        {
            var rewardable = (IRewardable) _set ?? _album;

            return rewardable.TryGetCoinReward(out value);
        }

        /// <summary>
        /// Closing always sends the Back trigger with a null payload.
        /// </summary>
        StateMachineEvents.Triggers CloseTrigger => StateMachineEvents.Triggers.Back;
        private object ClosePayload => null;

        public BindableProperty<long> CoinRewardValue => _coinRewardValue;

        public void Close()
        {
            Dispatch(CloseTrigger, ClosePayload);
        }

        public void OnInitializeState(ISet rewardingSet)
        {
            _set = rewardingSet;
            // The collect request starts before the coin value is read, and the value comes from
            // the set's unlocked rewards.
            _collectOutcome = CollectablesModel.CollectSetRewards(rewardingSet);
            FinalizeInitializeState();
        }

        public void OnInitializeState(IAlbum rewardingAlbum)
        {
            _album = rewardingAlbum;
            _collectOutcome = CollectablesModel.CollectAlbumRewards(rewardingAlbum);
            FinalizeInitializeState();
        }

        private void FinalizeInitializeState()
        {
            if (TryGetCoinReward(out var value))
            {
                // The amount is published before the promise callbacks are attached; views
                // listening on CoinRewardValue start their animation from this change.
                _coinRewardValue.Value = value;
                _collectOutcome
                    .Then(OnRewardCollectSuccess)
                    .Fail(OnRewardCollectFailed);
            }
            else
            {
                // When there is no coin reward, the collect promise is never observed, and the
                // failure path runs at once.
                OnRewardCollectFailed(new System.Exception("No Coin Reward in Rewardable UncollectedRewards"));
            }
        }

        private void OnRewardCollectFailed(System.Exception exception)
        {
            ThrowErrorAndRestartCollectables(null);
            Log.Error(this, $"OnRewardCollectFailed: {exception.GetType()} > {exception.Message}");
        }

        private void OnRewardCollectSuccess()
        {
            UnityEngine.Debug.Log(">>> Rewards collect success");
            _areRewardsCollected.Value = true;
        }

        public void AwaitRewardCollectedThenClose()
        {
            // The listener is called at once with the current value. So the popup closes
            // immediately if collection already succeeded, otherwise on the later change to true.
            AreRewardsCollected.AddListenerAndCallIt(CloseIfRewardsCollected);
        }

        private void CloseIfRewardsCollected(bool rewardsCollectedSuccess)
        {
            // A false value is ignored, so the popup stays open until collection succeeds.
            if (rewardsCollectedSuccess)
            {
                Close();
            }
        }
    }
}
