/*
 * Runs the rewards popup. Start queues a model load request for every reward, wires the close
 * button and subscribes to each reward's events. Rewards fade in only after two separate signals
 * have both arrived: the popup has faded in and all models have loaded. A flag stops the fade-in
 * from repeating until the models are hidden again. Background music is ducked while the popup is
 * enabled and restored when it is destroyed. Collect buttons are disabled and enabled together, so
 * only one reward's collection can be in progress at a time.
 */
using System.Collections;
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Presenters.Rewards.RewardsPopup;
using SelneTia.JalraTo.Mvp.Views.Rewards.RewardsPopup;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.UI;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.JalraTo.Views;
using SelneTia.Framework.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Rewards
{
    [RequireComponent(typeof(UIViewAnimation))]
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(GameObjectLoader))]
    public class CashmanRewardsPopupView : ViewBehaviour<CashmanRewardsPopupPresenter>, IEnterStateHandler
    {
        /// <summary>
        /// Background music fades to 22% volume over one second while the popup is shown.
        /// </summary>
        private const float BackgroundVolumeLevel = 0.22f;
        private const float BackgroundVolumeFadeDuration = 1.0f;

        /// <summary>
        /// Closing waits this long so the reward fade-out can play before the presenter closes the
        /// popup.
        /// </summary>
        public readonly float HideRewardModelsDuration = 0.5f;

        public Button CloseButton;

        [SerializeField]
        private List<GenericRewardView> _rewards;

        private GameObjectLoader _gameObjectLoader;
        private bool _popupFadeIn;
        private bool _allRewardsModelsLoaded;
        private bool _rewardsFadeIn;

        private Transform _rewardModelGameObjectParent;
        private CanvasGroup _popupCanvasGroup;

        public RewardView RewardBeingCollected { get; private set; }

        public void Start()
        {
            InitializeGameObjectLoaderQueue();

            CloseButton.onClick.AddListener(OnCloseButton);

            _popupCanvasGroup = GetComponent<CanvasGroup>();
            
            foreach (var reward in _rewards)
            {
                reward.OnHideAllRewards += HideAllRewardModels;
                reward.OnCollectionTriggered += OnRewardCollectionTriggered;
                reward.OnCollectionFailed += OnRewardCollectionFailed;
            }
        }

        private void InitializeGameObjectLoaderQueue()
        {
            _gameObjectLoader = GetComponent<GameObjectLoader>();
            
            foreach (var reward in _rewards)
            {
                // All requests are queued before Load starts.
                _gameObjectLoader.AddRequest(reward.CreateLoadModelRequest());
            }
            
            // The completion listener is attached before Load, so the queue's loaded callback has
            // a listener before loading begins.
            _gameObjectLoader.QueueLoadedCallback.AddListener(OnAllRewardsModelsLoaded);
            _gameObjectLoader.Load();
        }

        private void OnEnable()
        {
            FadeVolumeOnClipTo("audio/Lobby_Background_Music", BackgroundVolumeFadeDuration, BackgroundVolumeLevel);
            FadeVolumeOnClipTo("audio/HLR Background Music", BackgroundVolumeFadeDuration, BackgroundVolumeLevel);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            FadeVolumeOnClipTo("audio/Lobby_Background_Music", BackgroundVolumeFadeDuration, 1f);
            FadeVolumeOnClipTo("audio/HLR Background Music", BackgroundVolumeFadeDuration, 1f);

            foreach (var reward in _rewards)
            {
                reward.OnHideAllRewards -= HideAllRewardModels;
                reward.OnCollectionTriggered -= OnRewardCollectionTriggered;
                reward.OnCollectionFailed -= OnRewardCollectionFailed;
            }
            
            _gameObjectLoader.QueueLoadedCallback.RemoveListener(OnAllRewardsModelsLoaded);
        }

        public void OnAllRewardsModelsLoaded()
        {
            _allRewardsModelsLoaded = true;
            ConsiderFadeInRewards();
        }

        private void ConsiderFadeInRewards()
        {
            // Runs from both readiness signals and from OnEnterState. Whichever arrives last
            // triggers the fade-in, and _rewardsFadeIn stops a second one.
            if (_popupFadeIn && _allRewardsModelsLoaded && !_rewardsFadeIn)
            {
                _rewardsFadeIn = true;

                foreach (var reward in _rewards)
                {
                    reward.PlayFadeInAnimation();
                }
            }
        }

        public void OnPopupFadeIn()
        {
            _popupFadeIn = true;
            ConsiderFadeInRewards();
        }

        private void OnCloseButton()
        {
            // UI, the close button and every collect button are disabled first, so nothing can be
            // clicked during the closing delay.
            DisableUI();
            CloseButton.interactable = false;

            foreach (var reward in _rewards)
            {
                reward.DisableCollectButton();
            }
            
            PlayClip("audio/Game Info Message Close", 0f);
            HideAllRewardModels();
            // Runs on the scheduler's lobby group, and Presenter.OnClose is called after
            // HideRewardModelsDuration.
            SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(ClosePopupAfterDelay(), CoroutineScheduler.CoroutineGroupType.LobbyGroup);
        }

        private IEnumerator ClosePopupAfterDelay()
        {
            yield return new WaitForSeconds(HideRewardModelsDuration);
            Presenter.OnClose();
        }

        public void OnEnterState()
        {
            EnableUI();
            // Replays the fade-in if the models were hidden earlier and both readiness flags are
            // already set.
            ConsiderFadeInRewards();

            foreach (var reward in _rewards)
            {
                reward.EnableCollectButton();
            }
        }

        protected override void EnableUI()
        {
            // The canvas group is made interactable before the base class enables the rest of the
            // UI.
            _popupCanvasGroup.interactable = true;
            base.EnableUI();
        }

        public void HideAllRewardModels()
        {
            // Clearing the flag lets ConsiderFadeInRewards fade the models back in later.
            _rewardsFadeIn = false;
            
            foreach (var reward in _rewards)
            {
                reward.PlayFadeOutAnimation();
            }
        }

        private void OnRewardCollectionTriggered()
        {
            // Once any reward starts collecting, every collect button is disabled until that
            // collection succeeds or fails.
            foreach (var reward in _rewards)
            {
                reward.DisableCollectButton();
            }
        }

        private void OnRewardCollectionFailed()
        {
            // A failed collection re-enables every collect button, so the player can try again.
            foreach (var reward in _rewards)
            {
                reward.EnableCollectButton();
            }
        }
    }
}
