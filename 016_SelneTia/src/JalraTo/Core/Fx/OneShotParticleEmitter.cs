/*
 * Plays a particle system once and hides its GameObject again after every particle has died. Awake
 * hides the object. SpawnParticles shows it and starts a coroutine that polls IsAlive at the end
 * of each frame, then deactivates the object. The coroutine runs on the shared CoroutineScheduler
 * because Unity halts coroutines owned by a deactivated GameObject.
 */
using System.Collections;
using UnityEngine;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.Framework.Utilities;

namespace SelneTia.JalraTo.Core.Fx
{
    [RequireComponent(typeof(ParticleSystem))]
    public class OneShotParticleEmitter : MonoBehaviour
    {
        private ParticleSystem _particles;
		private Coroutine _coroutine;
		
		private void Awake()
		{
			this._particles = GetComponent<ParticleSystem> ();
			gameObject.SetActive (false);
		}

		private void OnDestroy()
		{
			if (_coroutine != null)
			{
				SingletonBehaviour<CoroutineScheduler>.Instance.StopCoroutine (_coroutine);
				_coroutine = null;
			}
		}

        public void SpawnParticles()
        {
			// Calling again while a wait is running stops the old coroutine, so two watchers never
			// deactivate the object.
			if (this._coroutine != null)
			{
				SingletonBehaviour<CoroutineScheduler>.Instance.StopCoroutine (_coroutine);
			}
			this._particles.gameObject.SetActive (true);
			this._coroutine = SingletonBehaviour<CoroutineScheduler>.Instance.StartCoroutine (this.DisableWhenFinished ());
        }

        private IEnumerator DisableWhenFinished()
        {
            while(_particles.IsAlive())
            {
                yield return new WaitForEndOfFrame ();
            }

			this._coroutine = null;
            this._particles.gameObject.SetActive (false);
			yield return null;
        }
    }
}
