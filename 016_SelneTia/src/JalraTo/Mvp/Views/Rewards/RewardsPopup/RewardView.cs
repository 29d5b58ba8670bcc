/*
 * Extends the generic reward view with a ready-state poll, model selection, and the collect flow.
 * A coroutine started in Awake on the scheduler's LobbyGroup re-reads IsReadyToCollect on the last
 * bonus at a fixed interval and sets the Ready bool on the icon and mesh animators. Selecting the
 * loaded model opens the coin collect popup. CollectReward hands success and failure callbacks to
 * the presenter. On success, a vault win hides all rewards and opens the jackpot popup with this
 * view's prefab and animator paths, while any other win plays the regular collect trigger. On
 * failure, the view resets to standby, notifies listeners and restarts the application.
 */
using System;
using System.Collections;
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Rewards.Components;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;
using SelneTia.Framework.Utilities;

namespace SelneTia.JalraTo.Mvp.Views.Rewards.RewardsPopup
{
    public class RewardView : GenericRewardView, IEnterStateHandler
    {
        /// <summary>
        /// This is null until the model loads, so every use first checks it with Unity's object
        /// bool test.
        /// </summary>
        private RewardModelView _rewardModelView;

        [SerializeField, PrefabPath("Jackport UI Prefab Path"), Obsolete("This is probably not the best place "+
                                                                         "to store this. Maybe a reward type to path " +
                                                                         "mapping in CashmanRewardsModel?")]
        private string _jackpotUiPrefabPath;

        [SerializeField, AnimatorPath("Reward Model Animator Path"), Obsolete("This is probably not the best place " +
                                                                              "to store this. Maybe a reward type to path " +
                                                                              "mapping in CashmanRewardsModel?")]
        private string _rewardModelAnimatorPath;

        [SerializeField, AnimatorPath("Reward Model Mesh Animator Path"), Obsolete("This is probably not the best place " +
                                                                                   "to store this. Maybe a reward type to path " +
                                                                                   "mapping in CashmanRewardsModel?")]
        private string _rewardModelMeshAnimatorPath;

        /// <summary>
        /// Seconds between ready-state polls; the default of 0.25 gives four checks per second.
        /// </summary>
        [SerializeField]
        private float _animatorsUpdateRate = 0.25f;

        /// <summary>
        /// With the value at 0, the wait adds no time in seconds; the jackpot popup still opens
        /// only after OnHideAllRewards has run.
        /// </summary>
        private const float DelayToJackpotPopupAfterHidingAllRewards = 0f;
        private const string TriggerStandby = "ToStandBy";
        private const string ConditionReadyToCollect = "Ready";
        private const string TriggerRegularCollect = "ToRegularCollect";

        public bool IsCollectionInProgress { get; private set; }

        /// <summary>
        /// This is only set in OnBonusChanged, which the base view subscribes after the model and
        /// RewardIconAnimator exist, so the poll never touches the animator before the model loads.
        /// </summary>
        private IRewardBonus _lastBonusValue;
        private IEnumerator _updateCoroutine;
        
        protected override void Awake()
        {
            base.Awake();
            // The returned handle is kept so OnDestroy can stop this exact coroutine; until a
            // bonus arrives, each pass only waits.
            _updateCoroutine = CoroutineScheduler.Instance.RunCoroutine(UpdateReadyState(), CoroutineScheduler.CoroutineGroupType.LobbyGroup, null);
        }
        
        protected override void OnModelLoaded(GameObject rewardModel)
        {
            base.OnModelLoaded(rewardModel);
            _rewardModelView = rewardModel.GetComponent<RewardModelView>();
            _rewardModelView.RewardSelected += OnRewardSelected;
        }

        private void OnRewardSelected()
        {
            Presenter.OpenCoinRewardCollectPopup();
        }

        protected IEnumerator UpdateReadyState()
        {
            while (true)
            {
                // Polling lets the Ready flag flip while the bonus object itself stays the same
                // and no change event fires.
                if(_lastBonusValue != null)
                    UpdateAnimators(_lastBonusValue.IsReadyToCollect());

                yield return new WaitForSeconds(_animatorsUpdateRate);
            }
        } 

        private void UpdateAnimators(bool ready)
        {
            // Uses the Ready bool parameter rather than a trigger, so repeated polls with the same
            // value change nothing.
            RewardIconAnimator.SetBool(ConditionReadyToCollect, ready);

            if(_rewardModelView)
                _rewardModelView.MeshAnimator.SetBool(ConditionReadyToCollect, ready);
        }

        protected override void OnBonusChanged(IRewardBonus bonusValue)
        {
            base.OnBonusChanged(bonusValue);

            if (bonusValue == null)
                return;

            // The value is cached for the poll loop and for OnEnterState.
            _lastBonusValue = bonusValue;

            // bonusValue is null-checked above, as in the base method.
            UpdateAnimators(bonusValue.IsReadyToCollect());
        }

        public void CollectReward()
        {
            // Set before the presenter call and cleared only by ResetToStandby.
            IsCollectionInProgress = true;
            // The presenter calls back PlayCollectAnimation on success or OnBonusCollectionFailed
            // on failure.
            Presenter.CollectBonus(PlayCollectAnimation, OnBonusCollectionFailed);
        }

        private void OnBonusCollectionFailed()
        {
            // The animator and UI are reset before listeners are told and before the application
            // restart is requested.
            ResetToStandby();
            OnCollectionFailed.Call();
            ApplicationModel.RestartApplication();
        }
        
        private void PlayCollectAnimation()
        {
            if (Presenter.LastWinWasVault)
            {
                // The sequence runs as a scheduled coroutine, so the UI is disabled and rewards
                // hidden before the popup opens after the wait.
                CoroutineScheduler.Instance.RunCoroutine(HideRewardsAndOpenJackpotCollectPopup(), CoroutineScheduler.CoroutineGroupType.LobbyGroup, null);
            }
            else
            {
                RewardIconAnimator.SetTrigger(TriggerRegularCollect);
            }
        }

        private IEnumerator HideRewardsAndOpenJackpotCollectPopup()
        {
            DisableUI();
            OnHideAllRewards.Call();
            yield return new WaitForSeconds(DelayToJackpotPopupAfterHidingAllRewards);
            Presenter.OpenJackpotRewardCollectPopup(RewardModelPrefabPath, _jackpotUiPrefabPath, _rewardModelAnimatorPath, _rewardModelMeshAnimatorPath);
        }

        private void ResetToStandby()
        {
            IsCollectionInProgress = false;
            // Returns the icon animator to the stand-by state and lets the popup be used again.
            RewardIconAnimator.SetTrigger(TriggerStandby);
            EnableUI();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            CoroutineScheduler.Instance.StopCoroutine(_updateCoroutine, CoroutineScheduler.CoroutineGroupType.LobbyGroup);
            if (_rewardModelView)
                _rewardModelView.RewardSelected -= OnRewardSelected;
        }

        /// <summary>
        /// Re-applies the cached bonus on state entry, which refreshes the displays and animators
        /// without waiting for a change event.
        /// </summary>
        public void OnEnterState()
        {
            if(_lastBonusValue != null)
                OnBonusChanged(_lastBonusValue);
        }
    }
}
