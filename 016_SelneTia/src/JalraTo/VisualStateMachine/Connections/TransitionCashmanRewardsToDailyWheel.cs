/*
 * Moves from the rewards popup to the daily wheel in three steps: wait for the wheel view to
 * appear, hide the reward models and fade the popup out, then fade the wheel in. Each step starts
 * from the previous step's coroutine or callback, and Complete runs when the wheel fade-in ends.
 */
using System.Collections;
using SelneTia.JalraTo.CashmanRewards.Views.DailyWheel;
using SelneTia.JalraTo.Core.Animations;
using SelneTia.JalraTo.Mvp.Views.Rewards;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.JalraTo.Views;
using SelneTia.Framework.Utilities;
using UnityEngine;

namespace SelneTia.JalraTo.VisualStateMachine.Connections
{
  public class TransitionCashmanRewardsToDailyWheel : StateConnectionBehaviour
  {
    private UIViewAnimation _cashmanRewardsUiViewAnimation;
    private CashmanRewardsPopupView _cashmanRewardsPopupView;
    private DailyWheelAnimation _dailyWheelAnimation;

    public override void ExecuteLogic()
    {
      AddView();
      _cashmanRewardsUiViewAnimation = _fromContainer.GetComponentInChildren<UIViewAnimation>();
      _cashmanRewardsPopupView = _fromContainer.GetComponentInChildren<CashmanRewardsPopupView>();
      SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(StartTransitionWhenViewLoaded());
    }

    /// <summary>
    /// Polls once per frame until the destination container holds a DailyWheelAnimation. Even when
    /// it is found on the first try, one frame passes before hiding starts.
    /// </summary>
    private IEnumerator StartTransitionWhenViewLoaded()
    {
      while (_dailyWheelAnimation == null)
      {
        _dailyWheelAnimation = _toContainer.GetComponentInChildren<DailyWheelAnimation>();
        yield return new WaitForEndOfFrame();
      }
      SingletonBehaviour<CoroutineScheduler>.Instance.StartCoroutine(HideRewardsPopup());
    }

    private IEnumerator HideRewardsPopup()
    {
      _cashmanRewardsPopupView.HideAllRewardModels();
      // The fade-out waits for the popup's own hide duration so the reward models finish first.
      // The multiplier bar closes at the same time as the fade-out.
      yield return new WaitForSeconds(_cashmanRewardsPopupView.HideRewardModelsDuration);
      _cashmanRewardsUiViewAnimation.SetAnimationTriggerAndEvent(UIViewAnimation.Triggers.FadeOut, OnRewardsPopupFadeOutComplete);
      IdentifiableGameObjectManager.GetComponent<Animator>("Multiplier Bar (Rewards)").SetBool("Close", true);
    }

    private void OnRewardsPopupFadeOutComplete()
    {
      _dailyWheelAnimation.SetAnimationTriggerAndEvent(DailyWheelAnimation.Triggers.FadeIn, Complete);
    }
  }
}
