/*
 * Binds the daily reward bonus type to the generic reward presenter by supplying the model's daily
 * reward.
 */
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.CashmanRewards.Presenters
{
    public class DailyRewardPresenter : CashmanRewardPresenter< IDailyRewardBonus >
    {
        protected override CashmanReward< IDailyRewardBonus > RewardModel
        {
            get { return RewardsModel.DailyReward; }
        }
    }
}
