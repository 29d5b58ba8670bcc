/*
 * Offers index-based play, stop, replay and clear calls over an array of particle systems, plus a
 * check for whether any system holds more than a given number of particles.
 */
using System.Linq;
using UnityEngine;

namespace SelneTia.JalraTo.Fx
{
    public class ParticleEffectAnimation : MonoBehaviour
    {
        public ParticleSystem[] Ps;

        public void PlayParticle(int id)
        {
            // Play is skipped while the system is still alive, so repeated calls don't restart a
            // running effect. ReplayParticle stops first to force a restart. An id outside the
            // array throws.
            if (Ps[id] != null && !Ps[id].IsAlive())
            {
                Ps[id].Play();
            }
        }

        public void StopParticle(int id)
        {
            if (Ps[id] != null)
            {
                Ps[id].Stop();
            }
        }

        public void ReplayParticle(int id)
        {
            if (Ps[id] != null)
            {
                Ps[id].Stop();
                Ps[id].Play();
            }
        }

        public void ClearParticle(int id)
        {
            if (Ps[id] != null)
            {
                Ps[id].Clear();
            }
        }

        /// <summary>
        /// Has particle system attached to this context with more that supplied num of particles
        /// </summary>
        public bool HasAtLeastParticles(int value)
        {
            // The test is strictly greater than, so a value of 10 needs at least 11 live particles
            // in some system.
            return this.Ps.Any(party => party.particleCount > value);
        }
    }
}
