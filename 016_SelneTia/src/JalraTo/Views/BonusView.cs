/*
 * Runs a bonus collection: Init asks the presenter to collect, and at the same time reward
 * animations play one by one through a RewardViewManager. The collect button appears only after a
 * reward's animation finishes and hides again once clicked, which moves to the next reward. The
 * view moves on only after both the presenter's collect call and the whole reward collection have
 * reported done, in either order. Init has to be called before anything else, because every field
 * is set there.
 */
using System;

using SelneTia.JalraTo.Mvp.Views.Rewards;
using SelneTia.JalraTo.Presenters;
using SelneTia.Framework.Utilities;

using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Views
{
    public class BonusView : MonoBehaviour
    {
        /*
        References
        */
        private BonusPresenter _presenter;
        private Button _collectButton;
        private PrefabReference _rewardsPrefabReference;
        
        /*
        State
        */
        private RewardViewManager _rewardManager;
        private bool _collectRequestComplete;
        private bool _collectAnimationComplete;

        /// <summary>
        /// _presenter is assigned before EstablishRewardManager because the manager's Init receives
        /// it. The handler is subscribed before CollectBonus, so a completion reported during that
        /// call is not lost.
        /// </summary>
        public void Init(BonusPresenter presenter, Button collectButton)
        {
            _presenter = presenter;
            _collectButton = collectButton;

            EstablishRewardManager();
            _collectButton.onClick.AddListener(OnCollectClick);

            SetCollectButtonState(false);

            _presenter.OnCollectCallComplete += HandleCollectCallComplete;
            _presenter.CollectBonus();
        }

        private void EstablishRewardManager()
        {
            // Requires a PrefabReference on this same GameObject, otherwise Init throws and no
            // collection starts.
            _rewardsPrefabReference = GetComponent<PrefabReference>();
            if (_rewardsPrefabReference == null)
            {
                throw new Exception(this + " could not locate PrefabReference on " + gameObject.name);
            }

            // A new RewardViewManager is added on every call, so this runs once per Init.
            _rewardManager = _rewardsPrefabReference.gameObject.AddComponent<RewardViewManager>();
            _rewardManager.RewardAnimationComplete += RewardAnimationComplete;
            _rewardManager.CollectionComplete += RewardsCollected;
            _rewardManager.Init(_presenter);
        }

        private void OnCollectClick()
        {
            SetCollectButtonState(false);
            _rewardManager.CollectNextReward();
        }

        private void RewardsCollected()
        {
            SetCollectButtonState(false);
            _collectAnimationComplete = true;
            AttemptToProceed();
        }

        public void HandleCollectCallComplete()
        {
            _collectRequestComplete = true;
            AttemptToProceed();
        }

        private void RewardAnimationComplete(Reward reward)
        {
            SetCollectButtonState(true);
        }

        /// <summary>
        /// Hides the button as well as disabling it, so it is never visible while it can't be
        /// clicked.
        /// </summary>
        private void SetCollectButtonState(bool active)
        {
            _collectButton.interactable = active;
            _collectButton.gameObject.SetActive(active);
        }

        private void AttemptToProceed()
        {
            // Whichever of the two completions arrives second triggers the close.
            if (_collectRequestComplete && _collectAnimationComplete)
            {
                _presenter.DisplayCoinAmountAndClose();
            }
        }
        
        /// <summary>
        /// Unsubscribes so the presenter holds no callback into a destroyed view.
        /// </summary>
        private void OnDestroy()
        {
            _presenter.OnCollectCallComplete -= HandleCollectCallComplete;
        }
    }
}
