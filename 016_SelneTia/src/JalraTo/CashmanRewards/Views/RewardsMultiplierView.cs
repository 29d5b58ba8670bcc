/*
 * Multiplier view that drains the bar when the presenter requires it and adds particle effects. It
 * stops the bar particle system on wake and attaches a collider positioner after each multiplier
 * update. It also toggles two particle containers and the daily wheel effect from the reward
 * sequencer's events.
 */
using SelneTia.JalraTo.CashmanRewards.Views.Components;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Views
{
    public class RewardsMultiplierView : BaseRewardMultiplierView
    {
        public GameObject ParticleMagicContainer;
        public GameObject ParticleWheelMagicContainer;
        public ParticleSystem ParticleSystemMultiBar;
        public Transform ParticleCollider;
        public DailyWheelRewardView _dailyWheelRewardView;

        private ParticleColliderPositioner _particleCollider;

        protected override void Awake()
        {
            base.Awake();
            ParticleSystemMultiBar.Stop();
        }

        protected override void OnRewardMultiplierUpdated(IRewardMultiplierInfo multiplier)
        {
            base.OnRewardMultiplierUpdated(multiplier);
            EstablishParticleCollider();
        }

        private void EstablishParticleCollider()
        {
        	// Seeds the new positioner with the fill mask, the bar particle system and the
        	// starting fill, so it begins where the bar does.
        	_particleCollider = ParticleCollider.gameObject.AddComponent<ParticleColliderPositioner>();
			_particleCollider.Init(FillMask,ParticleCollider,ParticleSystemMultiBar);
            _particleCollider.SetInitialFill(InitialFillPercent);
        }

        protected override void AddRewardListners()
        {
            base.AddRewardListners();
            RewardSequencer.SetParticlesState += SetParticleState;
            // The daily wheel view receives each drain step's fraction and the delay between
            // steps.
            RewardSequencer.OnAnimationLevelUpdate += _dailyWheelRewardView.SetMultiplierEffect;
        }

        protected void SetParticleState(bool state)
        {
            ParticleMagicContainer.SetActive(state);
            ParticleWheelMagicContainer.SetActive(state);
        }

        protected override bool WillAnimateDrain()
        {
            return Presenter.MultiplierAnimationRequired;
        }
    }
}
