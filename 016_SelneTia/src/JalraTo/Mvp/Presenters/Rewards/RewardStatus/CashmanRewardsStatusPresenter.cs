/*
 * Exposes the daily, turbo and instant reward bonuses from the rewards model as bindable
 * properties for a status view, alongside the daily-wheel trigger behaviour it inherits.
 */
namespace SelneTia.JalraTo.Mvp.Presenters.Rewards.RewardStatus
{
    using SelneTia.CyleBex.DataContracts;

    public class CashmanRewardsStatusPresenter : DailyWheelTriggerablePresenter
    {
        public BindableProperty<IDailyRewardBonus> DailyBonus { get { return RewardsModel.DailyReward.Bonus; } }
        public BindableProperty<ITurboRewardBonus> TurboBonus { get { return RewardsModel.TurboReward.Bonus; } }
        public BindableProperty<IInstantRewardBonus> InstantBonus { get { return RewardsModel.InstantReward.Bonus; } }
    }
}
