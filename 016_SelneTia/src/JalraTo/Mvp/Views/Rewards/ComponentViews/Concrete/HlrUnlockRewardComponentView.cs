/*
 * Reward with no label. It only fires the first-HLR intro trigger and plays the coin sound.
 */
using SelneTia.Framework.Audio;

namespace SelneTia.JalraTo.Mvp.Views.Rewards.ComponentViews.Concrete
{
    public class HlrUnlockRewardComponentView : RewardComponentView
    {
        public override void StartAnimation(Reward reward)
        {
            Animator.SetTrigger("InitHLRFirstReward");
            PlayClip("Coins Ascending Sequence Slower");
        }
    }
}
