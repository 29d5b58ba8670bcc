using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;

namespace SelneTia.Cashman.CashmanRewards.Models
{
    /// <summary>
    /// The three reward kinds (turbo, instant, daily wheel), the reward multiplier and bonus win
    /// notifications, over the bonus service.
    /// </summary>
    public interface ICashmanRewardsModel : IModel
    {
        JalraTo.Mvp.Models.Rewards.CashmanReward<ITurboRewardBonus> TurboReward { get; }

        JalraTo.Mvp.Models.Rewards.CashmanReward<IInstantRewardBonus> InstantReward { get; }

        JalraTo.Mvp.Models.Rewards.CashmanReward<IDailyRewardBonus> DailyReward { get; }

        JalraTo.Mvp.Models.Rewards.CashmanRewardMultiplier RewardMultiplier { get; }

        bool MultiplierAnimationRequired { get; }

        void FakeBonusNotification(IRewardBonusWinInfo notification);
    }
}
