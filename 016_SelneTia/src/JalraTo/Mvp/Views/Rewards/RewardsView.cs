/*
 * Plays rewards one after another, each in a popup for its type. ProvideAsset instantiates, caches
 * and wires each arriving asset, and the first one schedules the first reward. Each reward then
 * goes through Start, its animation, Collect once CollectNextReward is called, and Reset, and then
 * the next reward begins. A first-in-category game unlock uses the HLR unlock popup.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.Mvp.Views.Rewards.ComponentViews;
using SelneTia.JalraTo.Mvp.Views.Rewards.ComponentViews.Concrete;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Utility.Timer;
using SelneTia.Framework.Mvp;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SelneTia.JalraTo.Mvp.Views.Rewards
{
    public class RewardsView : BasicViewBehaviour
    {
        /// <summary>
        /// Defaults to false so the view works with no handler attached; RewardViewManager adds its
        /// own check.
        /// </summary>
        public Func<Reward, bool> CheckRewardUnlockGameInCategory = delegate { return false; };

        public event Action CollectionComplete = delegate { };
        public event Action<Reward> RewardAnimationComplete = delegate { };
        private readonly RewardViewComponentCache _rewardComponentCache = new RewardViewComponentCache();
        private List<Reward> _rewards;
        private bool _firstAsset = true;
        private Reward _currentReward;
        /// <summary>
        /// Recomputed as each reward starts, then read by SetComponentState and
        /// HandleRewardAnimationCompleted for that same reward.
        /// </summary>
        private bool _isFirstUnlockGameInCategory;

        void OnDestroy()
        {
            InvalidateLambdas();
        }

        public void DisplayRewards(List<Reward> rewards)
        {
            _rewards = rewards;
            // Indexing element 0 throws on an empty list, so at least one reward is required.
            RewardsCheck(_rewards[0]);
            
        }

        private void RewardsCheck(Reward reward)
        {
            _isFirstUnlockGameInCategory = CheckRewardUnlockGameInCategory(reward);
            // Example: the first reward is an HLR game at unlock level 10, and the check accepts
            // it. Every HLR game reward at level 10, itself included, is removed, and then it
            // alone is put back at index 0.
            if (_isFirstUnlockGameInCategory && reward.Type == RewardType.HLR_GAME_REWARD)
            {
                RemoveGamesWithCategoryFromRewards(reward);
                _rewards.Insert(0, reward);
            }
        }

        private void RemoveGamesWithCategoryFromRewards(Reward reward)
        {
            var unlockedLevel = GetUnlockLevel(reward.Game);
            // Only HLR_GAME_REWARD entries are compared; games without a lobby tile all share
            // level 0 and match each other.
            _rewards.RemoveAll(game => game.Type == RewardType.HLR_GAME_REWARD && GetUnlockLevel(game.Game) == unlockedLevel);
        }

        /// <summary>
        /// The game's unlock level as its lobby tile gives it; 0 for a game with no tile.
        /// </summary>
        private int GetUnlockLevel(SelneTia.CyleBex.DataContracts.IGameConfiguration game)
        {
            var tile = Locator.Get<SelneTia.JalraTo.Mvp.Models.Game.ICashmanGameModel>().GetGameTileConfiguration(game);
            return tile == null ? 0 : tile.UnlockLevel;
        }

        private void InitNextReward()
        {
            // Reached after the last collect animation ends, which closes the whole sequence.
            if (_rewards.Count == 0)
            {
                CollectionComplete();
                return;
            }

            _currentReward = _rewards.PopAt(0);
            _isFirstUnlockGameInCategory = CheckRewardUnlockGameInCategory(_currentReward);
            SetComponentState(RewardComponentView.RewardComponentStates.Start);
        }

        public void CollectNextReward()
        {
            SetComponentState(RewardComponentView.RewardComponentStates.Collect);
        }

        private void SetComponentState(RewardComponentView.RewardComponentStates state)
        {
            GameObject rewardComponentViewGameObject;
            // The flag overrides the reward's own type, so the HLR unlock popup is used even if
            // this reward was never retyped.
            if (_isFirstUnlockGameInCategory)
            {
                rewardComponentViewGameObject = _rewardComponentCache.GetComponentView(RewardType.HLR_UNLOCK_REWARD);
            }
            else
            {
                rewardComponentViewGameObject = _rewardComponentCache.GetComponentView(_currentReward.Type);
            }

            var rewardComponentView = rewardComponentViewGameObject.GetComponent<RewardComponentView>();

            if (rewardComponentView == null)
            {
                throw new Exception("RewardComponentView could not be found on " + rewardComponentViewGameObject.name + ".");
            }

            // Hiding every other cached popup before activating this one leaves a single popup
            // visible.
            _rewardComponentCache.HideAllRewardViews(rewardComponentViewGameObject);
            rewardComponentViewGameObject.SetActive(true);

            switch (state)
            {
                case RewardComponentView.RewardComponentStates.Start:
                    rewardComponentView.StartAnimation(_currentReward);
                    break;
                case RewardComponentView.RewardComponentStates.Collect:
                    rewardComponentView.CollectReward(_currentReward);
                    break;
                case RewardComponentView.RewardComponentStates.Reset:
                    rewardComponentView.ResetReward(_currentReward);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("state", state, null);
            }
        }

        public void ProvideAsset(Reward reward, GameObject rewardAsset)
        {
#pragma warning disable 219
            var rewardsPopupBase = Instantiate(rewardAsset, transform);
#pragma warning restore 219
            if (rewardsPopupBase == null)
                throw new Exception(this + " could not instantiate asset.");


            // The copy is parented under this view, and its scale is reset to 1 before it is
            // cached and given a component view.
            rewardsPopupBase.transform.localScale = Vector3.one;
            _rewardComponentCache.CacheAsset(reward, rewardsPopupBase);
            EstablishComponentView(reward, rewardsPopupBase);

            if (_firstAsset)
            {
                _firstAsset = false;
                // Invoke calls the method by name, so renaming InitNextReward breaks this without
                // a compile error. Only the first asset starts playback, and later assets must be
                // cached before their reward is reached, or GetComponentView throws.
                Invoke("InitNextReward", 3f);
            }
        }

        private void EstablishComponentView(Reward reward, GameObject rewardAsset)
        {
            // Starts inactive; SetComponentState activates it when its reward is shown.
            rewardAsset.SetActive(false);
            RewardComponentView rewardComponentView;
            switch (reward.Type)
            {
                case RewardType.COIN_REWARD:
                    var coinReward = rewardAsset.AddComponent<CoinRewardComponentView>();
                    // The coin view receives the whole remaining reward list.
                    coinReward.PrepareCoinPile(_rewards);
                    rewardComponentView = coinReward;
                    break;
                case RewardType.GAME_REWARD:
                    rewardComponentView = rewardAsset.AddComponent<GameRewardComponentView>();
                    break;
                case RewardType.HLR_GAME_REWARD:
                    rewardComponentView = rewardAsset.AddComponent<HlrGameRewardComponentView>();
                    break;
                case RewardType.BET_UNLOCK_REWARD:
                    rewardComponentView = rewardAsset.AddComponent<BetUnlockRewardComponentView>();
                    break;
                case RewardType.HLR_UNLOCK_REWARD:
                    rewardComponentView = rewardAsset.AddComponent<HlrUnlockRewardComponentView>();
                    break;
                default:
                    Log.Debug(this, "Could not establish Reward component view.");
                    throw new ArgumentOutOfRangeException();
            }

            rewardComponentView.RewardAnimationCompletedAction += HandleRewardAnimationCompleted;
            rewardComponentView.CollectAnimationCompleteAction += HandleCollectAnimationComplete;
            rewardComponentView.Init();
        }

        public void HandleRewardAnimationCompleted()
        {
            RewardAnimationComplete(_currentReward);
            if (_isFirstUnlockGameInCategory)
            {
                // Once the unlock is shown, later high-roller games at the same unlock level are
                // dropped and never get their own popup.
                RemoveGamesWithCategoryFromRewards(_currentReward);
            }
        }

        public void HandleCollectAnimationComplete()
        {
            // Reset runs on the current popup before all popups are hidden and the next reward
            // starts.
            SetComponentState(RewardComponentView.RewardComponentStates.Reset);
            _rewardComponentCache.HideAllRewardViews();
            InitNextReward();
        }
    }
}
