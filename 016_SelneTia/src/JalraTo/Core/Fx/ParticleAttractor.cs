/*
 * Pulls a particle system's live particles toward a target each frame once Activate is called,
 * removes those within a snap distance, and raises events for the first arrival and for
 * completion. Update drives AttractParticles while active. A run completes when the live count
 * falls to zero after at least one particle was seen. Done clears the active and seen flags so the
 * component can be activated again, and Snap ends a run early.
 */
using System;
using UnityEngine;
using JalraTo.Core.Animations.Snappable;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using ISnappable = JalraTo.Core.Animations.Snappable.ISnappable;

namespace JalraTo.Core.Fx
{
    [RequireComponent( typeof( ParticleSystem ) )]
    public class ParticleAttractor : MonoBehaviour, ISnappable
    {
        [SerializeField]
        private Transform              _target = null;
        [SerializeField]
        private float                  _delay = 0.0f;
        [SerializeField]
        private float                  _snapDistance;
        [SerializeField]
        private AnimationCurve         _attractionForce = null;
        [SerializeField]
        [Range(0.0f, 1.0f)]
        private float                  _velocityDamping;
        private bool                   _snapped = false;
        private ParticleSystem         _particleSystem;
        private ParticleSystem.Particle[] _particles;
        private bool                   _haveSeenParticle;
        private bool                   _isActive;
        private bool                   _firstParticleAttractedCallbackInvoked = false;

        public event Action OnFirstParticleAttracted;
        public event Action OnCompleted;
        public event Action<ISnappable> OnSnappableComplete;

        #region Unity Events
        private void Awake()
        {
            this._particleSystem = this.GetComponent<ParticleSystem>();
            // The buffer is sized once from maxParticles at Awake; GetParticles fills at most its
            // length.
            this._particles = new ParticleSystem.Particle[this._particleSystem.main.maxParticles];
        }

        public void Activate()
        {
            this._isActive = true;
        }

        private void Update()
        {
            if(false == this._isActive)
            {
                return;
            }

            this.AttractParticles();
        }
        #endregion

        private void Done()
        {
            this._isActive = false;
            this._haveSeenParticle = false;
            this._firstParticleAttractedCallbackInvoked = false;
            OnCompleted?.Call();

            if (!_snapped)
            {
                OnSnappableComplete?.Call(this);
            }
        }

        #region ISnappable
        public void AttractParticles()
        {
            // Reset on every pass so a Snap from an earlier run does not suppress
            // OnSnappableComplete in a later Done.
            this._snapped = false;
            var numParticlesAlive = this._particleSystem.GetParticles(this._particles);

            if(numParticlesAlive > 0)
            {
                this._haveSeenParticle = true;
            }

            // Requiring a seen particle keeps the run from ending on frames before the system has
            // emitted anything.
            if(numParticlesAlive == 0 && this._haveSeenParticle)
            {
                this.Done();
                return;
            }

            if(null == this._target)
            {
                return;
            }

            for(int i = 0; i < numParticlesAlive; i++)
            {
                // Age is startLifetime minus remainingLifetime; particles younger than _delay keep
                // their own motion untouched.
                var howOldIsThisParticle = this._particles[i].startLifetime - this._particles[i].remainingLifetime;
             
                if(howOldIsThisParticle < this._delay)
                {
                    continue;
                }

                // Applied every frame, so 1 keeps the velocity and 0 halts it at once.
                this._particles[i].velocity *= this._velocityDamping;
                // Progress is measured against the remaining lifetime: with _delay 0.5, a particle
                // aged 0.7 with 1.3 left gives 0.2 / 0.8 = 0.25, which is fed to the curve.
                var amountComplete = (howOldIsThisParticle - this._delay) / (this._particles[i].remainingLifetime - this._delay);
                // Each frame the particle closes the curve's value as a fraction of its gap to the
                // target: 0.1 moves it 10% closer, 1 puts it on the target.
                this._particles[i].position += (this._target.position - this._particles[i].position) * this._attractionForce.Evaluate(amountComplete);

                var distance = Vector3.Distance(this._target.position, this._particles[i].position);

                if(distance <= this._snapDistance)
                {
                    // Zero remaining lifetime makes the system drop the particle once SetParticles
                    // writes the buffer back.
                    this._particles[i].remainingLifetime = 0.0f;

                    if(false == this._firstParticleAttractedCallbackInvoked)
                    {
                        this.OnFirstParticleAttracted?.Call();
                        this._firstParticleAttractedCallbackInvoked = true;
                    }
                }
            }

            // Only the first numParticlesAlive entries are written back, matching what
            // GetParticles filled.
            this._particleSystem.SetParticles(this._particles, numParticlesAlive);
        }

        public void Snap()
        {
            _snapped = true;
            // Emission stops before Done runs, and setting _snapped first makes Done skip
            // OnSnappableComplete.
            this._particleSystem.Stop();
            this.Done();
        }
        #endregion
    }
}
