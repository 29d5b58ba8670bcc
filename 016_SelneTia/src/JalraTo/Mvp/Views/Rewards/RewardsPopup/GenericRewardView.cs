/*
 * Drives one reward entry in the rewards popup: CreateLoadModelRequest returns a load request
 * whose callback, OnModelLoaded, takes the model's Animator and subscribes to the presenter's
 * reward bonus. The bonus type is picked by Presenter.PresenterRewardType, and the same choice is
 * made again in OnDestroy to unsubscribe. Each non-null bonus value is stored and pushed to the
 * collect button and the jackpot display. A collect click fires the serialized event and then
 * OnCollectionTriggered, and finally makes the popup canvas group non-interactable. The fade
 * methods rely on the model having loaded first, because RewardIconAnimator is only assigned in
 * OnModelLoaded.
 */
using System;
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Rewards.Components;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.UI;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;
using UnityEngine.Events;

namespace SelneTia.JalraTo.Mvp.Views.Rewards.RewardsPopup
{
    public class GenericRewardView : ViewBehaviour<CashmanRewardPresenter>
    {
        /// <summary>
        /// Invoked first on every collect click, before the OnCollectionTriggered action and before
        /// the UI is disabled.
        /// </summary>
        [SerializeField] 
        private UnityEvent _collectAction;
        
        [SerializeField] 
        private CanvasGroup _popupCanvasGroup;

        [SerializeField]
        protected CollectRewardButton CollectRewardButton;
        
        [SerializeField]
        protected JackpotValueDisplay JackpotValueDisplay;

        [SerializeField, PrefabPath("Reward Model Prefab Path")]
        protected string RewardModelPrefabPath;

        [SerializeField]
        private Transform _rewardModelContainer;
        
        /// <summary>
        /// Stays null until OnModelLoaded runs, so PlayFadeInAnimation, PlayFadeOutAnimation and
        /// subclass animator calls need the model to be loaded.
        /// </summary>
        protected Animator RewardIconAnimator;
        protected IRewardBonus CurrentBonus;

        public Action OnHideAllRewards;
        public Action OnCollectionTriggered;
        public Action OnCollectionFailed;
        /// <summary>
        /// A single instance is shared by every request built in CreateLoadModelRequest; Awake
        /// binds OnModelLoaded to it and OnDestroy unbinds it.
        /// </summary>
        private readonly LoadedCallback _modelLoadedCallback = new LoadedCallback();

        protected virtual void Awake()
        {
            CollectRewardButton.OnClick += HandleCollectClick;
            _modelLoadedCallback.AddListener(OnModelLoaded);
        }

        private void AddBonusChangedListener()
        {
            // Presenter.Reward must be a CashmanReward of the interface that matches the type
            // case; otherwise GetBonus returns null and reading .Bonus throws a
            // NullReferenceException. Any other enum value throws here.
            switch (Presenter.PresenterRewardType)
            {
                case PresentedRewardType.DailyWheel:
                    GetBonus<IDailyRewardBonus>().Bonus.AddListenerAndCallIt(OnBonusChanged);
                    break;
                case PresentedRewardType.InstantBonus:
                    GetBonus<IInstantRewardBonus>().Bonus.AddListenerAndCallIt(OnBonusChanged);
                    break;
                case PresentedRewardType.TurboBonus:
                    GetBonus<ITurboRewardBonus>().Bonus.AddListenerAndCallIt(OnBonusChanged);
                    break;
                default: throw new Exception("Uncrecognized Persenter Reward Type");
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // This takes the same type switch as the subscribe step, so an unrecognized reward
            // type also throws during destruction.
            RemoveBonusChangedListener();
            CollectRewardButton.OnClick -= HandleCollectClick;
            _modelLoadedCallback.RemoveListener(OnModelLoaded);
        }        

        public void PlayFadeInAnimation()
        {
            RewardIconAnimator.SetTrigger("ToEntry");
        }

        public void PlayFadeOutAnimation()
        {
            RewardIconAnimator.SetTrigger("ToClose");
        }

        protected virtual void OnModelLoaded(GameObject rewardModel)
        {
            RewardIconAnimator = rewardModel.GetComponent<Animator>();
            // The bonus listener is attached only after the Animator is captured, so
            // OnBonusChanged overrides can use RewardIconAnimator.
            AddBonusChangedListener();
        }    

        private void RemoveBonusChangedListener()
        {
            switch (Presenter.PresenterRewardType)
            {
                case PresentedRewardType.DailyWheel:
                    GetBonus<IDailyRewardBonus>().Bonus.OnChange -= OnBonusChanged;
                    break;
                case PresentedRewardType.InstantBonus:
                    GetBonus<IInstantRewardBonus>().Bonus.OnChange -= OnBonusChanged;
                    break;
                case PresentedRewardType.TurboBonus:
                    GetBonus<ITurboRewardBonus>().Bonus.OnChange -= OnBonusChanged;
                    break;
                default: throw new Exception("Uncrecognized Persenter Reward Type");
            }
        }

        protected CashmanReward<TBonus> GetBonus<TBonus>() where TBonus : class, IRewardBonus
        {
            // The as cast gives null instead of throwing when the reward's generic type differs
            // from TBonus.
            return Presenter.Reward as CashmanReward<TBonus>;
        }

        protected virtual void OnBonusChanged(IRewardBonus bonusValue)
        {
            // A null value is ignored, so CurrentBonus and both displays keep the last non-null
            // bonus.
            if (bonusValue == null) return;

            CurrentBonus = bonusValue;
            CollectRewardButton.UpdateBonus(bonusValue);
            JackpotValueDisplay.UpdateBonus(bonusValue);
        }

        private void HandleCollectClick()
        {
            _collectAction.Invoke();
            OnCollectionTriggered.Call();
            // This runs after both notifications and leaves the popup non-interactable until
            // EnableUI is called.
            DisableUI();
        }

        protected override void DisableUI()
        {
            _popupCanvasGroup.interactable = false;
            base.DisableUI();
        }

        protected override void EnableUI()
        {
            _popupCanvasGroup.interactable = true;
            base.EnableUI();
        }

        public GameObjectLoadRequest CreateLoadModelRequest()
        {
            // The container's GameObject goes in as the parent target, and the shared callback
            // routes the loaded instance to OnModelLoaded.
            return new GameObjectLoadRequest(RewardModelPrefabPath, _rewardModelContainer.gameObject,_modelLoadedCallback);
        }

        public void DisableCollectButton()
        {
            CollectRewardButton.Disable();
        }

        public void EnableCollectButton()
        {
            CollectRewardButton.Enable();
        }
    }
}
