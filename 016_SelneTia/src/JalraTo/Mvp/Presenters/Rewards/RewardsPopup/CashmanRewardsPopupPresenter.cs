/*
 * Closes the rewards popup through a state-machine trigger, refreshes the bonus status when the
 * app resumes, and narrows when the daily wheel may fire.
 */
namespace SelneTia.JalraTo.Mvp.Presenters.Rewards.RewardsPopup
{
    using System.Linq;
    using global::JalraTo.Mvp.Models.Bonus;

    public class CashmanRewardsPopupPresenter : DailyWheelTriggerablePresenter
    {
        public void OnClose()
        {
            Dispatch(StateMachineEvents.Triggers.CloseCashmanRewardsPopup, null);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // The refresh runs only on resume, when the pause flag is false.
            if (pauseStatus == false)
            {
                Locator.Get<ICashmanBonusModel>().RefreshBonusStatus();
            }
        }

        protected override bool DailyWheelCanBeTriggered
        {
            get 
            { 
                // All five must hold: this is the current state, the daily reward is enabled, no
                // errors are queued, and UI and input are both enabled.
                return IsCurrentState
                       && RewardsModel.DailyReward.IsEnabled
                       && ErrorModel.Any() == false
                       && ApplicationModel.UIEnabled.Value
                       && ApplicationModel.InputEnabled.Value;
            }
        }
    }
}
