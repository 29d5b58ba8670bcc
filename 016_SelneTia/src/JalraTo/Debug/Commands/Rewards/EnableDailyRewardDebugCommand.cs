/*
 * Provides one command-handler method that inverts DailyReward.IsEnabled on the
 * CashmanRewardsModel got from Locator, so calling it twice restores the starting value.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo;
using SelneTia.Framework.Debug;

namespace SelneTia.JalraTo.Debug.Commands.Rewards
{
    public class EnableDailyRewardDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "ToggleDailyRewardEnable")]
        public void ToggleDailyRewardEnable()
        {
            Locator.Get<CashmanRewardsModel>().DailyReward.IsEnabled = !Locator.Get<CashmanRewardsModel>().DailyReward.IsEnabled;
        }
    }
}
