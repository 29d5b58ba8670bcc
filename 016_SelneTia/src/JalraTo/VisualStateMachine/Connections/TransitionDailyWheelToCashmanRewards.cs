/*
 * Switches from the daily wheel to the rewards popup in strict order. The wheel fades out, then
 * the popup fades in while the multiplier bar opens. When the fade-in ends, the popup is told it
 * has appeared and the transition completes.
 */
using SelneTia.JalraTo.CashmanRewards.Views.DailyWheel;
using SelneTia.JalraTo.Core.Animations;
using SelneTia.JalraTo.Mvp.Views.Rewards;
using SelneTia.JalraTo.Views;
using UnityEngine;

namespace SelneTia.JalraTo.VisualStateMachine.Connections
{
  public class TransitionDailyWheelToCashmanRewards : StateConnectionBehaviour
  {
    private DailyWheelAnimation _dailyWheelAnimation;
    private UIViewAnimation _uiViewAnimation;
    private CashmanRewardsPopupView _cashmanRewardsPopupView;

    public override void ExecuteLogic()
    {
      AddView ();
      
      // The fade animation and the popup view are both looked up in the destination container
      // before the wheel starts fading.
      _uiViewAnimation = _toContainer.GetComponentInChildren<UIViewAnimation>();
      _cashmanRewardsPopupView = _toContainer.GetComponentInChildren<CashmanRewardsPopupView>();
      _dailyWheelAnimation = _fromContainer.GetComponentInChildren<DailyWheelAnimation>();
      _dailyWheelAnimation.SetAnimationTriggerAndEvent(DailyWheelAnimation.Triggers.FadeOut, FadeInCashmanRewards);
    }

    private void FadeInCashmanRewards()
    {
      _uiViewAnimation.SetAnimationTriggerAndEvent(UIViewAnimation.Triggers.FadeIn, OnFadeInComplete);
      IdentifiableGameObjectManager.GetComponent<Animator>("Multiplier Bar (Rewards)").SetBool("Open", true);
    }

    private void OnFadeInComplete()
    {
      _cashmanRewardsPopupView.OnPopupFadeIn();
      Complete();
    }
  }
}
