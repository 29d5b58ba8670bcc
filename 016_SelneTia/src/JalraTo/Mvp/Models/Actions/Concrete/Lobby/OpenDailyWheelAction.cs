/*
 * Enters the daily wheel rewards popup only when the daily reward is enabled, ready to collect and
 * not yet collected; otherwise it completes without navigating. Before navigating it clears the
 * DownloadsPermitted flag on the asset bundle scheduler.
 */
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Lobby
{
    public class OpenDailyWheelAction : Navigation.NavigateToStateAction, ILocatorDependentAction
    {
        private readonly CashmanReward<IDailyRewardBonus> _dailyReward;

        public OpenDailyWheelAction(CashmanReward<IDailyRewardBonus> dailyReward)
            : base(StateMachineEvents.Triggers.OpenDailyWheelRewardsPopup, ActionsPriorities.DailyWheel)
        {
            _dailyReward = dailyReward;
        }

        public IModelLocator Locator { protected get; set; }

        public override void InternalExecute()
        {
            // The checks short-circuit in order, so the bonus value is read only when the reward
            // is enabled.
            if (_dailyReward.IsEnabled && _dailyReward.Bonus.Value.IsReadyToCollect() && !_dailyReward.Bonus.Value.IsCollected)
            {
                // Cleared before the base trigger fires.
                this.Locator.Get<IAssetModel>().SchedulerClearFlag(AssetBundleScheduleFlags.DownloadsPermitted);
                base.InternalExecute();
            }
            else
            {
                Complete();
            }
        }

        public override string ToString()
        {
            return "Open Daily Wheel Action";
        }
    }
}
