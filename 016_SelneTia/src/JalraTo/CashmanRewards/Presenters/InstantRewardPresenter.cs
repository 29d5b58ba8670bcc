/*
 * Points the generic reward presenter at the rewards model's instant reward; everything else is
 * inherited from the base presenter.
 */
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.CashmanRewards.Presenters
{
    public class InstantRewardPresenter : CashmanRewardPresenter<IInstantRewardBonus>
    {
        protected override CashmanReward<IInstantRewardBonus> RewardModel
        {
            get { return RewardsModel.InstantReward; }
        }
    }
}
