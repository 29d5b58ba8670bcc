/*
 * Drives a particle burst that steers live particles toward a target over Duration seconds and
 * reports start, near-completion and completion through delegates. Go clears and replays the
 * particle system and records the start time; each Update then turns elapsed time into progress t
 * and either steers particles or finishes. AttractParticles copies particles into the buffer sized
 * in Awake, adjusts their velocities and writes them back. The burst ends when t passes 1, or
 * earlier once particles have appeared and all of them are gone.
 */
using System;
using SelneTia.JalraTo.Core.Animations;
using UnityEngine;

namespace SelneTia.JalraTo.Fx
{
    public class CoinBurst : MonoBehaviour, INotifyAnimationComplete
    {
        public AnimationCurve Translation = new AnimationCurve();
        public AnimationCurve AttractionForce = new AnimationCurve();
        public AnimationCurve DirectionAdjust = new AnimationCurve();
        public Transform Target;
        public ParticleSystem ParticleSystem;
        public float Delay;
        public float Duration;
        public float SnapDistance;
        public float MaxVelocity;
        private ParticleSystem.Particle[] _particles;
        [Obsolete]
        private Action _callback;
        private float _startTime;
        private bool _haveSeenParticle;
        private bool _isActive;

        public event Action AnimationCompletedAction;
        public Action AnimationStartedAction;
        public Action AnimationNearlyCompleteAction;

        private void Awake()
        {
	    // The buffer is sized once from maxParticles, and GetParticles copies no more than the
	    // array holds, so raising maxParticles later does not grow it.
	    this._particles = new ParticleSystem.Particle[this.ParticleSystem.maxParticles];
        }

        [ContextMenu("Burst")]
        public void Explosion()
        {
            this.ParticleSystem.Clear();
            this.ParticleSystem.Play();
        }

        [Obsolete("Go(Action) is deprecated, please register with actions and use Go() instead.", false)]
        public void Go(Action callback)
        {
            this._callback = callback;
            this.Go();
        }

        public void Go()
        {
            this._isActive = true;
            this.ParticleSystem.Clear();
            this.ParticleSystem.Play();
            this._startTime = Time.time;
            this.enabled = true;
            this._haveSeenParticle = false;
            SafeAnimationStarted();
        }

        private void Update()
        {
            if (!this._isActive)
            {
                return;
            }

            float time = Time.time - this._startTime;
            // Progress is normalized: with Duration 2 and 1 second elapsed, t is 0.5.
            float t = time / this.Duration;

            if (t > 1f)
            {
                Done();
            }
            else
            {
                this.AttractParticles(t);
            }
        }

        /// <summary>
        /// The legacy callback runs before the completion event, and disabling the component stops
        /// further Update calls.
        /// </summary>
        private void Done()
        {
            this.enabled = false;

            if (this._callback != null)
            {
                this._callback();
            }

            SafeAnimationCompleted();

            this._isActive = false;
        }

        private void AttractParticles(float t)
        {
            int num = this.ParticleSystem.GetParticles(this._particles);

            if (num > 0)
            {
                this._haveSeenParticle = true;
            }

            // This fires on every frame while fewer than three particles remain, so listeners may
            // be called repeatedly.
            if (num < 3 && this._haveSeenParticle)
            {
                SafeAnimationNearlyComplete();
            }

            // Requiring a particle to have been seen keeps a burst from ending before emission
            // starts; an empty burst finishes through t passing 1 instead.
            if (num == 0 && this._haveSeenParticle)
            {
                Done();
                return;
            }

            if (this.Target == null)
            {
                return;
            }

            float f = this.AttractionForce.Evaluate(t);
            // The goal point slides from the emitter toward the target as the Translation curve
            // goes from 0 to 1, and is pinned to z = 0.
            Vector3 vector = Vector3.Lerp(this.ParticleSystem.transform.position, this.Target.transform.position, this.Translation.Evaluate(t));
            vector.z = 0f;

            for (int i = 0; i < num; i++)
            {
                Vector3 a = vector - this._particles[i].position;
                // The pull has the same strength f at any distance and adds to the existing
                // velocity each frame.
                Vector3 a2 = a.normalized * f;
                Vector3 vector2 = this._particles[i].velocity + a2;

                // Delay is compared with normalized progress, not seconds; after it, velocity
                // turns toward the goal at unchanged speed, with DirectionAdjust evaluated by
                // distance (1 aims straight at the goal, 0 leaves it).
                if (t > this.Delay)
                {
                    float magnitude = a.magnitude;
                    Vector3 to = a.normalized * vector2.magnitude;
                    float t2 = this.DirectionAdjust.Evaluate(magnitude);
                    vector2 = Vector3.Lerp(vector2, to, t2);

                    if (a.magnitude <= this.SnapDistance)
                    {
                        // Zero lifetime makes the system remove the particle, which is what drives
                        // the count down to completion.
                        this._particles[i].lifetime = 0f;
                    }
                }

                if (vector2.magnitude > this.MaxVelocity)
                {
                    // For example, MaxVelocity 10 turns (12, 16, 0), speed 20, into (6, 8, 0).
                    vector2 = vector2.normalized * this.MaxVelocity;
                }

                this._particles[i].velocity = vector2;
            }

            this.ParticleSystem.SetParticles(this._particles, num);
        }

        private void SafeAnimationStarted()
        {
            if (AnimationStartedAction != null)
                AnimationStartedAction();
        }

        private void SafeAnimationNearlyComplete()
        {
            if (AnimationNearlyCompleteAction != null)
                AnimationNearlyCompleteAction();
        }

	    private void SafeAnimationCompleted()
        {
            if (AnimationCompletedAction != null)
                AnimationCompletedAction();
        }
    }
}
