/*
 * Plays the bet-unlock reward. It sets the bet intro trigger, fills the description label found
 * under "Text_Max" and plays a coin sound. Collect and reset use the base animator triggers.
 */
using UnityEngine;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Views;
using SelneTia.Framework.Audio;

namespace SelneTia.JalraTo.Mvp.Views.Rewards.ComponentViews.Concrete
{
    public class BetUnlockRewardComponentView : LabeledReward
    {
        /// <summary>
        /// Replaces the default "Text_Description", so the prefab must contain a node with this
        /// name or Init throws.
        /// </summary>
        protected override string GetDescriptionLabelName()
        {
            return "Text_Max";
        }

        public override void StartAnimation(Reward reward)
        {
            Animator.SetTrigger("InitBetReward");
            DescriptionLabel.text = Translate(TranslationKeys.REWARD_COMPONENT_BET_REWARD_DESCRIPTION);
            PlayClip("Coins Ascending Sequence Slower");
        }
    }
}
