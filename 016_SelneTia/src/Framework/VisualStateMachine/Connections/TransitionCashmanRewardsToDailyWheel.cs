/*
 * Chains the cashman rewards view fading out into the daily wheel view fading in, and then
 * completes the connection. `ExecuteLogic` adds the target view and finds both cloned views by
 * name under the from and to containers. Each animation's end event then starts the next step, so
 * the steps run strictly one after another.
 */
namespace SelneTia.Framework.VisualStateMachine.Connections
{
    using JalraTo.CashmanRewards.Views;
    using JalraTo.Views;
    using UnityEngine;


    public class TransitionCashmanRewardsToDailyWheel : StateConnectionBehaviour
    {
        private DailyWheelAnimation _dailyWheelAnimation;
        private UIViewAnimation _uiViewAnimation;

        #region Logic

        public override void ExecuteLogic()
        {
            // The wheel view must be added first, or the lookup below finds no child and throws.
            AddView();
            _uiViewAnimation = _fromContainer.transform
                                             .FindChild("View_CashmanRewards(Clone)").gameObject
                                             .GetComponent<UIViewAnimation>();
            _dailyWheelAnimation = _toContainer.transform
                                             .FindChild("View_DailyWheel(Clone)").gameObject
                                             .GetComponent<DailyWheelAnimation>();

            // The wheel starts fading in only from the rewards view's fade-out end event, so the
            // wheel waits until the rewards view has faded out.
            _uiViewAnimation.SetAnimationTriggerAndEvent(UIViewAnimation.Triggers.FadeOut, FadeInDailyWheel);
        }

        #endregion
        #region Methods

        private void FadeInDailyWheel()
        {
            _dailyWheelAnimation.SetAnimationTriggerAndEvent(DailyWheelAnimation.Triggers.FadeIn, OnFadeInComplete);
        }

        private void OnFadeInComplete()
        {
            // `Complete` is reached only through the wheel's fade-in end event, so the connection
            // finishes only if that event fires.
            Complete();
        }

        #endregion
    }
}
