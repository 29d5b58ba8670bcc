using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Views;
using SelneTia.Framework.Audio;
using UnityEngine;
using SelneTia.JalraTo.Core.Extensions;

namespace SelneTia.JalraTo.Mvp.Views.Rewards.ComponentViews.Concrete
{
    public class CoinRewardComponentView : LabeledReward
    {
        public override void StartAnimation(Reward reward)
        {
            Animator.SetTrigger("InitCoinReward");
            // "n0" adds group separators with no decimals, e.g. 1500000 becomes "1,500,000".
            DescriptionLabel.text = Translate(TranslationKeys.REWARD_COMPONENT_COIN_REWARD_DESCRIPTION, reward.CoinAmount.ToString("n0"));
            PlayClip("Level Up_Coins Win");
        }

        public override void CollectReward(Reward currentReward)
        {
            Animator.SetTrigger("CollectReward");

            CoinBurst coinBurst = GetCoinBurst();
            // The burst, not the animator, signals collection end through the base
            // CollectAnimationComplete.
            coinBurst.Go(base.CollectAnimationComplete);
        }

        /// <summary>
        /// Returns the first child reference that holds a "coinBurst" entry; throws when none does.
        /// </summary>
        private CoinBurst GetCoinBurst()
        {
            ComponentsReference[] refs = GetComponentsInChildren<ComponentsReference>();
            foreach (ComponentsReference current in refs)
            {
                CoinBurst coinBurst = current.Get<CoinBurst>("coinBurst");
                if (coinBurst != null)
                {
                    return coinBurst;
                }
            }
            throw new Exception(this + " Could not find coin burst");
        }

        /// <summary>
        /// Overridden empty, so the animator's collect event never raises
        /// CollectAnimationCompleteAction; the coin burst raises it.
        /// </summary>
        public override void CollectAnimationComplete()
        {
            //do nothing
        }

        /// <summary>
        /// Builds the pile from the first coin reward in the list; throws on a null list, a missing
        /// container or no coin reward. The popup is still hidden here, so its inactive children
        /// are searched too.
        /// </summary>
        public void PrepareCoinPile(List<Reward> rewards)
        {
            if (rewards == null)
            {
                throw new Exception(this + " rewards supplied are null.");
            }

            CoinPileContainer coinPileContainer = GetComponentInChildren<CoinPileContainer>(true);

            if (coinPileContainer == null)
            {
                throw new Exception(this + " Could not find coinPileContainer.");
            }

            Reward coinReward = rewards.Find(x => x.Type == RewardType.COIN_REWARD);

            if (coinReward == null)
            {
                throw new Exception(this + " Could not find coinReward to use.");
            }

            coinPileContainer.InstanciateCoinPile(AssetModel, coinReward.CoinAmount, CallBack);
        }

        private void CallBack(Animator animator)
        {
            PlayAnimationState burstAnimator = GetComponentInChildren<PlayAnimationState>();
            // The burst animator's first slot is pointed at the newly built pile's animator.
            burstAnimator.animator[0] = animator;
        }
    }
}
