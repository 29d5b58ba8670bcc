/*
 * A debug command that flips IsEnabled on the daily reward of the concrete CashmanRewardsModel. It
 * calls Get twice: once to read the flag and once to write back its inverse.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.Framework.Debugging;

namespace SelneTia.JalraTo.Debugging.Commands.Rewards
{
    public class EnableDailyRewardDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Bonuses", Name = "ToggleDailyRewardEnable")]
        public void ToggleDailyRewardEnable()
        {
            Get<CashmanRewardsModel>().DailyReward.IsEnabled = !Get<CashmanRewardsModel>().DailyReward.IsEnabled;
        }
    }
}
