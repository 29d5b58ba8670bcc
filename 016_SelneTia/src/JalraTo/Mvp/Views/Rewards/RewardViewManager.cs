/*
 * Loads the popup asset each reward needs and passes it to RewardsView, relaying that view's
 * completion events outward. Init must run first: it finds the PrefabReference on the same
 * GameObject, takes its RewardsView, subscribes, shows the presenter's rewards and starts loading.
 * Loads run one at a time, because the next request starts only from the previous asset's success
 * callback.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.Presenters;
using SelneTia.JalraTo.Mvp.Views.Rewards;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Utilities;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SelneTia.JalraTo.Mvp.Views.Rewards
{
    public class RewardViewManager : MonoBehaviour
    {
        public event Action CollectionComplete = delegate { };
        public event Action<Reward> RewardAnimationComplete = delegate { };

        /// <summary>
        /// Types already requested; a later reward of the same type reuses the cached popup.
        /// </summary>
        private readonly List<RewardType> _rewardsLoaded = new List<RewardType>();

        private List<Reward> _rewardsToLoad;

        private RewardsView _rewardsView;

        private Reward _currentReward;
        /// <summary>
        /// True only until the first actual request; passed to LoadAsset as its second argument.
        /// </summary>
        private bool _isFirstAssetLoad;

        private BonusPresenter _presenter;
        private PrefabReference _rewardsPrefabReference;

        public void Init(BonusPresenter presenter)
        {
            if (CollectionComplete == null || RewardAnimationComplete == null)
                throw new Exception(this + " delegates are not assigned.");

            _presenter = presenter;

            EstablishRewardPrefabRef();
            EstablishRewardview();
        }

        private void EstablishRewardPrefabRef()
        {
            _rewardsPrefabReference = gameObject.GetComponent<PrefabReference>();
            if (_rewardsPrefabReference == null)
                throw new Exception(this + " Could not locate PrefabReference on " + gameObject.name);
        }

        private void EstablishRewardview()
        {
            _rewardsView = _rewardsPrefabReference.GetPrefabComponent<RewardsView>();
            // += on a Func field combines delegates, and invoking a multicast Func returns the
            // last delegate's result. The view therefore gets this manager's answer instead of its
            // default false.
            _rewardsView.CheckRewardUnlockGameInCategory += CheckRewardUnlockGameInCategory;
            _rewardsView.RewardAnimationComplete += HandleRewardAnimationComplete;
            _rewardsView.CollectionComplete += HandleRewardsCollected;
            // The view receives its list before ValidateAssets runs, so its first-reward check
            // happens before any asset arrives.
            _rewardsView.DisplayRewards(_presenter.GetRewards());
            ValidateAssets();
        }

        private void HandleRewardsCollected()
        {
            CollectionComplete();
        }

        private void HandleRewardAnimationComplete(Reward reward)
        {
            RewardAnimationComplete(reward);
        }


        public void CollectNextReward()
        {
            _rewardsView.CollectNextReward();
        }

        public void ValidateAssets()
        {
            _rewardsToLoad = _presenter.GetRewards();
            PrepareRewardAssetLoad(_rewardsToLoad);
            
        }

        private void PrepareRewardAssetLoad(List<Reward> rewards)
        {
            // With an empty list nothing is requested, so no asset reaches the view and no reward
            // is ever started.
            if (rewards.Count <= 0)
                return;

            _isFirstAssetLoad = true;
            _rewardsToLoad = rewards;
            LoadNextReward();
        }

        private void LoadNextReward()
        {
            if (_rewardsToLoad.Count <= 0)
                return;

            _currentReward = _rewardsToLoad.PopAt(0);

            // Retyping comes before the type check, so a game that is the first unlock in its
            // category loads the HLR unlock popup instead of its game popup.
            ConsiderReplaceHlrGameWithHlrUnlock(_currentReward);



            var rewardTypeAssetNeeded = RewardviewManagerSettings.RewardTypeRequiresAsset(_currentReward);

            // Example: for Coin, Coin, Game, the coin popup is requested. When it loads, the
            // second Coin is skipped because its type is recorded, and the Game popup is requested
            // next. Skipped rewards recurse directly.
            if (!_rewardsLoaded.Contains(_currentReward.Type) && rewardTypeAssetNeeded)
            {
                _rewardsLoaded.Add(_currentReward.Type);
                var rewardAssetUrl = RewardviewManagerSettings.GetRewardAssetUrl(_currentReward.Type);
                var promise = _presenter.LoadAsset<GameObject>(rewardAssetUrl, _isFirstAssetLoad,true);
                promise.Then(HandleAssetLoaded);
                promise.Fail(HandleAssetLoadFailed);

                _isFirstAssetLoad = false;
            }
            else
            {
                LoadNextReward();
            }
        }

        private void ConsiderReplaceHlrGameWithHlrUnlock(Reward reward)
        {
            if (CheckRewardUnlockGameInCategory(reward))
            {
                _currentReward.Type = RewardType.HLR_UNLOCK_REWARD;
            }
        }

        private void HandleAssetLoaded(GameObject rewardAsset)
        {
            _rewardsView.ProvideAsset(_currentReward, rewardAsset);
            _currentReward = null;
            LoadNextReward();
        }

        private void HandleAssetLoadFailed(Exception ex)
        {
            var msg = " Could not load resource: " + ex.Message;
            Log.Error(this, msg);
            // Logs and throws, and no LoadNextReward call follows, so the remaining rewards are
            // not loaded.
            throw new Exception(this + msg);
        }

        /// <summary>
        /// Only GAME_REWARD and HLR_GAME_REWARD are checked with the presenter; every other type
        /// returns false.
        /// </summary>
        private bool CheckRewardUnlockGameInCategory(Reward reward)
        {
            var currentReward = RewardviewManagerSettings.IsCurrentRewardTypeOfGame(reward.Type);
            if (currentReward)
            {
                return _presenter.CheckUnlockGameInCategory(reward.Game);
            }
            return false;
        }
    }
}
