/*
 * Points the generic reward presenter at the rewards model's turbo reward; everything else is
 * inherited from the base presenter.
 */
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.CashmanRewards.Presenters
{
    public class TurboRewardPresenter : CashmanRewardPresenter<ITurboRewardBonus>
    {
        protected override CashmanReward<ITurboRewardBonus> RewardModel
        {
            get { return RewardsModel.TurboReward; }
        }
    }
}
