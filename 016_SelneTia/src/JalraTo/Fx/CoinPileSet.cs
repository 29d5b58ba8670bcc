/*
 * Coordinates a set of child coin stacks. On start, every stack is reset and repositioned, and a
 * shared index is set to zero. Each PlayAnimation call then drops the next stack in child order
 * until all have dropped. PlayEmpty stops the particles, returns every stack to its "Empty" state
 * and resets the index. PlayCollect stops the particles and collects all stacks but leaves the
 * index unchanged.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Fx
{
	public class CoinPileSet : MonoBehaviour
	{
		private CoinPileSingle[] CoinStacks
		{
			get {
				// The cache is refilled whenever it is null or empty, and the lookup includes
				// inactive children. If there are no child stacks, every access repeats the
				// lookup.
				if (this._coinStacks == null || this._coinStacks.Length == 0) {
					this._coinStacks = GetComponentsInChildren<CoinPileSingle> (true);
				}
				return this._coinStacks;
			}
		}

		// Particle
		public ParticleSystem ParticleCoinPile;

		[SerializeField]
		private CoinPileSingle[] _coinStacks;

		[SerializeField]
		private Animator _animator;

		private Animator Animator
		{
			get {
				if(this._animator == null) {
					this._animator = GetComponent<Animator> ();
				}
				return this._animator;
			}
		}

		/// <summary>
		/// Counts the stacks already dropped since the last reset.
		/// </summary>
		private int _playIndex;

		#region Unity callbacks
		void Start ()
		{
			this.Initialize ();
		}
		#endregion

		#region Implementation
		private void Initialize ()
		{
			for (int i = 0; i < this.CoinStacks.Length; i++) {
				this.CoinStacks [i].UpdateStack ();
			}
			this._playIndex = 0;
		}

		private void PlayAnimation ()
		{
			// Once every stack has dropped, further calls do nothing until PlayEmpty or Initialize
			// resets the index.
			if (this._playIndex < this.CoinStacks.Length) {
				this.CoinStacks [this._playIndex].PlayDrop ();
				this._playIndex++;
			}
		}

		private void PlayParticle ()
		{
			if (this.ParticleCoinPile != null) {
				this.ParticleCoinPile.Play ();
			}
		}

		private void PlayEmpty ()
		{
			if (this.Animator != null) {
				// Restarts the "Empty" state on layer 0 from time 0.
				this.Animator.Play ("Empty", 0, 0f);
			}

			if (this.ParticleCoinPile != null) {
				this.ParticleCoinPile.Stop ();
			}

			for (int i = 0; i < this.CoinStacks.Length; i++) {
				var stack = this.CoinStacks [i];
				stack.PlayEmpty ();
			}
			this._playIndex = 0;
		}

		private void PlayCollect ()
		{
			if (this.ParticleCoinPile != null) {
				this.ParticleCoinPile.Stop ();
			}
			for (int i = 0; i < this.CoinStacks.Length; i++) {
				var stack = this.CoinStacks [i];
				stack.PlayCollect ();
			}
		}
		#endregion
	}
}
