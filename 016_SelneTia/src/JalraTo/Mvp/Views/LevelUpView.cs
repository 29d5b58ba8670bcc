/*
 * Drives the level-up popup one reward at a time through a RewardViewManager, which it adds in
 * Awake and hands the presenter. The manager reports each reward when its intro animation ends.
 * The view then shows Collect, and also Play for game rewards. Collect hides both buttons and asks
 * the manager for the next reward, and Play starts the current reward's game. When the manager
 * raises CollectionComplete, the presenter's first-unlock flag is reset and the presenter collects
 * the rewards and exits.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Views.Rewards;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Crm;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using RewardType = SelneTia.JalraTo.Mvp.Views.Rewards.RewardType;

namespace SelneTia.JalraTo.Mvp.Views
{
    /// <summary>
    /// Unity adds a LevelUpPresenter to the same GameObject if none is there, so Presenter has a
    /// component to resolve to.
    /// </summary>
    [RequireComponent(typeof(LevelUpPresenter))]
    public class LevelUpView : Framework.Mvp.ViewBehaviour<LevelUpPresenter>
    {
        public Button CollectButton;
        public Button PlayButton;
        public Text LevelReachedText;

        /// <summary>
        /// Last reward whose intro animation finished. It stays null until the first
        /// RewardAnimationComplete, and OnPlayClick reads its Game.
        /// </summary>
        private Reward _currentReward;
        private RewardViewManager _rewardManager;

        private void Awake()
        {
            // Runs before OnEnable on this component, so the manager and its event hooks exist
            // before any button can be clicked.
            EstablishRewardManager();
        }

        private void EstablishRewardManager()
        {
            _rewardManager = gameObject.AddComponent<RewardViewManager>();
            // The handlers are attached before Init, so they are in place for whatever Init
            // starts.
            _rewardManager.RewardAnimationComplete += RewardAnimationComplete;
            _rewardManager.CollectionComplete += RewardsCollected;
            _rewardManager.Init(Presenter);
        }

        private void OnEnable()
        {
            CollectButton.onClick.AddListener(OnCollectClick);
            PlayButton.onClick.AddListener(OnPlayClick);
            // Both buttons stay hidden until RewardAnimationComplete brings them back, so nothing
            // can be clicked while a reward is still animating.
            SetButtonsNotInteractable();
            LevelReachedText.text = Translate(Localization.TranslationKeys.LEVEL_UP_POPUP_LEVEL_REACHED, Presenter.CurrentLevel.ToString());
        }

        private void RewardAnimationComplete(Reward reward)
        {
            _currentReward = reward;
            UpdateButtons(_currentReward.Type);
        }

        private void RewardsCollected()
        {
            // The flag is cleared before exiting, so the next popup's HLR play-text check starts
            // fresh.
            Presenter.ResetIsFirstUnlockedGameInCategory();
            SetButtonsNotInteractable();
            Presenter.CollectRewardsAndExit();
        }

        private void OnCollectClick()
        {
            // Hiding first blocks a double click from collecting two rewards. UpdateButtons brings
            // the buttons back only after the next reward's animation.
            SetButtonsNotInteractable();
            PlayClip("Button Click");
            _rewardManager.CollectNextReward();
        }

        private void OnPlayClick()
        {
            SetButtonsNotInteractable();
            PlayClip("Button Click");
            Presenter.PlayGame(_currentReward.Game);
        }

        private void SetButtonsNotInteractable()
        {
            SetCollectButtonActive(false);
            SetPlayButtonActive(false);
        }

        /// <summary>
        /// Toggles the button's parent object, so the whole container, label included, appears or
        /// disappears.
        /// </summary>
        private void SetCollectButtonActive(bool val)
        {
            CollectButton.transform.parent.gameObject.SetActive(val);
        }

        private void SetPlayButtonActive(bool val)
        {
            PlayButton.transform.parent.gameObject.SetActive(val);
        }

        /// <summary>
        /// For a game-type reward, Collect shows the continue text and Play is shown as well. For a
        /// coin reward, Collect gets the coin text and Play stays hidden from the earlier
        /// SetButtonsNotInteractable.
        /// </summary>
        private void UpdateButtons(RewardType rewardType)
        {
            if (RewardviewManagerSettings.IsCurrentRewardTypeOfGame(rewardType))
            {
                SetButtonPlayGameOrHLRGame();
                SetPlayButtonActive(true);
            }
            else
            {
                SetButtonContinueText(rewardType);
            }
            SetCollectButtonActive(true);
        }

        private void SetButtonContinueText(RewardType rewardType)
        {
            Text collectButtonText = CollectButton.GetComponentInChildren<Text>(true);

            switch (rewardType)
            {
                case RewardType.BET_UNLOCK_REWARD:
                    collectButtonText.text = Translate(Localization.TranslationKeys.REWARD_COMPONENT_BET_REWARD_BUTTON_TEXT);
                    break;
                case RewardType.COIN_REWARD:
                    collectButtonText.text = Translate(Localization.TranslationKeys.REWARD_COMPONENT_COIN_REWARD_BUTTON_TEXT);
                    break;
                default:
                    // A type that is neither a game type by RewardviewManagerSettings nor bet or
                    // coin throws here, and Collect is then never reshown.
                    throw new ArgumentOutOfRangeException("rewardType", rewardType, null);
            }
        }

        private void SetButtonPlayGameOrHLRGame()
        {
            Text buttonText = CollectButton.GetComponentInChildren<Text>(true);
            Text playButtonText = PlayButton.GetComponentInChildren<Text>(true);

            buttonText.text = Translate(Localization.TranslationKeys.REWARD_COMPONENT_GAME_UNLOCK_BUTTON_CONTINUE_TEXT);
            // Reads _currentReward, so it relies on RewardAnimationComplete having stored the
            // reward before UpdateButtons ran.
            if (_currentReward.Type == RewardType.HLR_GAME_REWARD && Presenter.IsFirstUnlockedGameInCategory.Value)
            {
                playButtonText.text = Translate(Localization.TranslationKeys.REWARD_COMPONENT_GAME_UNLOCK_BUTTON_HRR_PLAY_TEXT);
            }
            else
            {
                playButtonText.text = Translate(Localization.TranslationKeys.REWARD_COMPONENT_GAME_UNLOCK_BUTTON_PLAY_TEXT);
            }
        }
    }
}
