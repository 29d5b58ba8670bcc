using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.Rewards
{
    /// <summary>
    /// The three reward bonuses (daily wheel, instant and turbo) with the multiplier applied to
    /// them.
    /// </summary>
    public interface ICashmanRewardsModel : IModel
    {
        CashmanReward<ITurboRewardBonus> TurboReward { get; }
        CashmanReward<IInstantRewardBonus> InstantReward { get; }
        CashmanReward<IDailyRewardBonus> DailyReward { get; }
        CashmanRewardMultiplier RewardMultiplier { get; }

        bool MultiplierAnimationRequired { get; }

        void FakeBonusNotification(IRewardBonusWinInfo notification);
    }
}
