using SelneTia.JalraTo.CashmanRewards.Views.RewardMultiplier.Components;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardMultiplier.Behaviours
{
    /// <summary>
    /// An extra effect on a multiplier bar, driven by the bar's reward sequencer.
    /// </summary>
    public interface IMultiplierBarBehaviour
    {
        void Initialize(RewardSequencer rewardSequencer);
    }
}
