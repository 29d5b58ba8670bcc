/*
 * Base for reward animations. It holds the Animator, fires the "CollectReward" and "Reset"
 * triggers, and exposes two completion events. InitAnimationCompleted and CollectAnimationComplete
 * raise those events. The coin variant notes that the animator's collect event calls the latter.
 * Subclasses override StartAnimation to set their intro trigger, text and sound. Init must run
 * before any trigger call, or Animator is null.
 */
using System;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp;
using UnityEngine;


namespace SelneTia.JalraTo.Mvp.Views.Rewards.ComponentViews
{
    public class RewardComponentView : BasicViewBehaviour
    {
        public enum RewardComponentStates { Start, Collect, Reset }

        /// <summary>
        /// Starts with an empty handler, so raising it with no subscribers does nothing instead of
        /// throwing. The null checks below only log.
        /// </summary>
        public event Action RewardAnimationCompletedAction = () => { };

        public event Action CollectAnimationCompleteAction = () => { };

        protected Animator Animator;
        
        /// <summary>
        /// Reads the Animator on this same GameObject. It is virtual so subclasses can append their
        /// own setup after base.Init.
        /// </summary>
        public virtual void Init()
        {
            Animator = GetComponent<Animator>();
        }   

        public virtual void StartAnimation(Reward reward)
        {
            // Do nothing
        }

        public virtual void CollectReward(Reward currentReward)
        {
            Animator.SetTrigger("CollectReward");
        }
 
        public virtual void ResetReward(Reward currentReward)
        {
            Animator.SetTrigger("Reset");
        }

        public void InitAnimationCompleted()
        {
            if (RewardAnimationCompletedAction == null)
            {
                Log.Debug(this, "RewardAnimationCompletedAction has not been set");
                return;
            }
            RewardAnimationCompletedAction();
        }

        public virtual void CollectAnimationComplete()
        {
            if (CollectAnimationCompleteAction == null)
            {
                Log.Debug(this, "CollectAnimationCompleteAction has not been set");
                return;
            }
            CollectAnimationCompleteAction();
        }
    }
}
