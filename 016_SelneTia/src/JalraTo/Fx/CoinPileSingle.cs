/*
 * Animates one stack of coins, where each coin is a child with its own Animator. UpdateStack sets
 * every coin to "Empty" and lays the coins out upward with random jitter. PlayDrop and PlayCollect
 * each start a DOTween sequence that fires one coin animator per loop. Drop walks the coins bottom
 * to top and collect walks them top to bottom, both through the clamped PlayIndex. Because the two
 * sequences share that index, starting one while the other is running moves it for both.
 */
using DG.Tweening;
using UnityEngine;

namespace SelneTia.JalraTo.Fx
{
	public class CoinPileSingle : MonoBehaviour
	{
		private Transform[] CoinObjects
		{
			get {
				// Built from CoinAnimators in the same order, so index i names the same coin in
				// both arrays.
				if (this._coinObjects == null || this._coinObjects.Length == 0) {
					this._coinObjects = new Transform[this.CoinAnimators.Length];
					for (int i = 0; i < this.CoinAnimators.Length; i++) {
						this._coinObjects [i] = this.CoinAnimators [i].transform;
					}
				}
				return this._coinObjects;
			}
		}

		private Animator[] CoinAnimators
		{
			get {
				if (this._coinAnimators == null || this._coinAnimators.Length == 0) {
					this._coinAnimators = GetComponentsInChildren<Animator> (true);
				}
				return this._coinAnimators;
			}
		}
		// Spacing for coin along y axis
		public float Spacing = 50f;
		// Deplay befor each drop
		public float DelayBetweenDrop;
		// Animation speed
		public float AnimationSpeed = 1f;

		// A little bit a variety
		public float RandomX;
		public float RandomY;

		[SerializeField]
		private Transform[] _coinObjects;

		[SerializeField]
		private Animator[] _coinAnimators;

		private int _playIndex;

		private int PlayIndex
		{
			get {
				return this._playIndex;
			}

			set {
				// The clamp keeps the index on a real coin past either end. With 5 coins, the
				// increment after the fifth drop asks for 5 and stays at 4.
				_playIndex = Mathf.Clamp (value, 0, this.CoinAnimators.Length - 1);
			}
		}

		private void PositionCoins ()
		{
			Vector3 position = Vector3.zero;
			var siblingIndex = 0;
			if (CoinObjects [0].transform != null) {
				// Coins are reordered into consecutive sibling slots starting at the first coin's
				// current slot, so draw order matches stack order.
				siblingIndex = this.CoinObjects [0].GetSiblingIndex ();
			}

			for (int i = 0; i < this.CoinObjects.Length; i++) {
				position.x = Random.Range (-this.RandomX, this.RandomX);
				// x is drawn fresh for each coin, but y accumulates both jitter and Spacing. With
				// Spacing 50 and RandomY 0, coins sit at y 0, 50, 100 and so on.
				position.y += Random.Range (-this.RandomY, this.RandomY);
				this.CoinObjects [i].localPosition = position;
				this.CoinObjects [i].SetSiblingIndex (siblingIndex);
				siblingIndex++;
				position.y += this.Spacing;
			}
		}

		private void PlayAnimation ()
		{
			this.CoinAnimators [PlayIndex].speed = this.AnimationSpeed;
			this.CoinAnimators [PlayIndex].Play ("Drop", 0, 0f);
			this.PlayIndex++;
		}

		private void PlayCollectAnimation ()
		{
			this.CoinAnimators [PlayIndex].speed = this.AnimationSpeed;
			this.CoinAnimators [PlayIndex].Play ("Collect", 0, 0f);
			this.PlayIndex--;
		}

		///<summary>Update num of coins</summary>
		public void UpdateStack ()
		{
			this.PlayEmpty ();
			this.PositionCoins ();
		}

		///<summary>Play drop for next coin animator in sequence</summary>
		public void PlayDrop ()
		{
			this.PlayIndex = 0;
			// Each loop waits DelayBetweenDrop and then plays the next coin, with one loop per
			// coin. With 3 coins and a 0.1 s delay, the coins drop at 0.1, 0.2 and 0.3 s.
			var sequence = DOTween.Sequence ();
			sequence.AppendInterval (DelayBetweenDrop);
			sequence.AppendCallback (this.PlayAnimation);
			sequence.SetLoops (this.CoinAnimators.Length);
		}

		public void PlayEmpty ()
		{
			for (int i = 0; i < this.CoinAnimators.Length; i++) {
				var animator = this.CoinAnimators [i];
				animator.Play ("Empty", 0, 0f);
			}
		}

		public void PlayCollect ()
		{
			// Starts from the top coin so the stack empties downward.
			this.PlayIndex = this.CoinAnimators.Length - 1;
			var sequence = DOTween.Sequence ();
			sequence.AppendInterval (DelayBetweenDrop);
			sequence.AppendCallback (this.PlayCollectAnimation);
			sequence.SetLoops (this.CoinAnimators.Length);
		}
	}
}
