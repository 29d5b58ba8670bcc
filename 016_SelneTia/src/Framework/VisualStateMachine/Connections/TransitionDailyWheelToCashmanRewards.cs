/*
 * Moves from the daily wheel view to the cashman rewards view by chaining two animations.
 * ExecuteLogic adds the view and finds both views by their cloned instance names, then fades out
 * the wheel. The wheel's fade-out callback fades in the rewards view, and that fade-in's callback
 * calls Complete.
 */
using SelneTia.JalraTo.CashmanRewards.Views;
using SelneTia.JalraTo.Views;
using UnityEngine;

namespace SelneTia.Framework.VisualStateMachine.Connections
{
    public class TransitionDailyWheelToCashmanRewards : StateConnectionBehaviour
    {
        private DailyWheelAnimation _dailyWheelAnimation;

        private UIViewAnimation _uiViewAnimation;

        public override void ExecuteLogic()
        {
            AddView();
            // If no child has this name, FindChild returns null and reading .gameObject throws
            // here.
            _uiViewAnimation =
                _toContainer.transform.FindChild("View_CashmanRewards(Clone)").gameObject
                    .GetComponent<UIViewAnimation>();

            _dailyWheelAnimation =
                _fromContainer.transform.FindChild("View_DailyWheel(Clone)").gameObject.GetComponent<DailyWheelAnimation>();

            _dailyWheelAnimation.SetAnimationTriggerAndEvent(DailyWheelAnimation.Triggers.FadeOut, FadeInCashmanRewards);
        }

        private void FadeInCashmanRewards()
        {
            _uiViewAnimation.SetAnimationTriggerAndEvent(UIViewAnimation.Triggers.FadeIn, OnFadeInComplete);
        }

        private void OnFadeInComplete()
        {
            Complete();
        }
    }
}
