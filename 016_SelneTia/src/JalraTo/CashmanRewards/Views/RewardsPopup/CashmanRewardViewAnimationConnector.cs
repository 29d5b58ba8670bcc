/*
 * Forwards collect-animation events to the ICashmanRewardAnimationEvents handler found on this
 * object or a parent, and plays the collection sounds. The handler is looked up in Awake, which
 * throws if none exists, so every forwarding method depends on it.
 */
using System;
using SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Control;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup
{
	public class CashmanRewardViewAnimationConnector : BasicViewBehaviour
	{
        private ICashmanRewardAnimationEvents _animationEvents;

        public void Awake()
        {
            EstablishAnimationEventInterface();
        }

        private void EstablishAnimationEventInterface()
        {
            _animationEvents = GetComponentInParent<ICashmanRewardAnimationEvents>();

			if (_animationEvents == null) 
			{
				throw new Exception(this + " Could not establish ICashmanRewardAnimationEvents");
			}
        }

        public void AnimationComplete()
        {
            _animationEvents.OnCollectAnimationComplete();
        }

        public void TriggerCoinBurst()
        {
            _animationEvents.TriggerCoinBurst();
        }

        public void UpdateMultiplierText()
        {
            _animationEvents.UpdateMultiplierText();
        }

        public void BeginShowingCoinCountText()
        {
            _animationEvents.BeginShowingCoinCountText();
        }

        public void PlayCashmanRewardsCollection()
        {
            PlayClip("Cashman Rewards Collection", 0f, false, AudioGroups.Sounds);
        }
        public void PlayCashmanRewardsCollectionJackpot()
        {
            // Layer 1's clip length decides when layer 2 starts.
            float lengthInSeconds = PlayClip("Cashman Rewards Collection Jackpot Layer 1", 0f, false, AudioGroups.Sounds).clip.length;
            

            var source = PlayClip("Cashman Rewards Collection Jackpot Layer 2", 0f, true, AudioGroups.Sounds);
            // Layer 2 is stopped and rescheduled on the audio DSP clock so it begins exactly when
            // layer 1 ends, playing the two back to back.
            source.Stop();
            source.PlayScheduled(AudioSettings.dspTime + lengthInSeconds);
     }
	}
}
