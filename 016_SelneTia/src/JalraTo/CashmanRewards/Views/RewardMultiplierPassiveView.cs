/*
 * Multiplier view that fills the bar but never plays the drain animation.
 */
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Views
{
    public class RewardMultiplierPassiveView : BaseRewardMultiplierView
    {
        protected override bool WillAnimateDrain()
        {
            return false;
        }
    }
}
