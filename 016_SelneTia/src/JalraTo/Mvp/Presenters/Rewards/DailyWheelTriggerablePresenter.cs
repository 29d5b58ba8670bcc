/*
 * Opens the daily wheel rewards popup from whichever state this presenter belongs to, but only
 * while that state is current. IsCurrentState is set on entry and cleared on exit. Entering also
 * enables the UI. Opening requires the daily reward to be enabled, no pending errors, and both UI
 * and input enabled. When it opens, bundle downloads are no longer permitted.
 */
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.Message;
using SelneTia.JalraTo.Mvp.Models.Wallet;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Errors;

namespace SelneTia.JalraTo.Mvp.Presenters.Rewards
{
    public class DailyWheelTriggerablePresenter : PresenterBehaviour, IEnterStateHandler, IExitStateHandler
    {
        protected bool IsCurrentState;

        protected ICashmanRewardsModel RewardsModel
        {
            get { return Locator.Get<ICashmanRewardsModel>(); }
        }

        public virtual void OnEnterState()
        {
            IsCurrentState = true;
            // Enabling the UI here lets DailyWheelCanBeTriggered pass its UI check right after
            // entry.
            ApplicationModel.EnableUI();
        }

        public void OnExitState()
        {
            IsCurrentState = false;
        }

        public void OpenDailyWheelReward()
        {
            if (DailyWheelCanBeTriggered)
            {
                // The downloads-permitted flag is cleared before the popup trigger, so scheduled
                // bundle downloads are held while the wheel is shown.
                AssetModel.SchedulerClearFlag(AssetBundleScheduleFlags.DownloadsPermitted);
                Dispatch(StateMachineEvents.Triggers.OpenDailyWheelRewardsPopup);
            }
        }

        protected virtual bool DailyWheelCanBeTriggered
        {
            get
            {
                // Every condition must hold. Any error in the error model, or disabled UI or
                // input, blocks opening.
                return IsCurrentState && RewardsModel.DailyReward.IsEnabled && !ErrorModel.Any() && ApplicationModel.UIEnabled.Value && ApplicationModel.InputEnabled.Value;
            }
        }
    }
}
