/*
 * Each late frame while the particle object is active, follows a fill Image's fillAmount. It moves
 * the particle system between the Bottom and Top heights and shrinks it as the fill grows, shaped
 * by Curve. It stops the system outside the threshold band and restarts it inside the band once it
 * is no longer alive.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Fx
{
	public class InGameWheelParticle : MonoBehaviour {

		public Image FillMask; 
		public Image Glow;

		public Transform Top;
		public Transform Bottom;

		public ParticleSystem Ps;

		public float ThresholdMax;
		public float ThresholdMin;

		public AnimationCurve Curve = AnimationCurve.Linear (0, 0, 1, 1);

		#region Unity callbacks

		private void LateUpdate ()
		{
			if (Ps.gameObject.activeSelf) {
				Vector3 pos = Ps.transform.localPosition;
				pos.y = Mathf.Lerp (Bottom.localPosition.y, Top.localPosition.y, FillMask.fillAmount);
				Ps.transform.localPosition = pos;

				Vector3 scale = Ps.transform.localScale;

				// inverse lerp from 0-1 -> 1 to 0
				scale.x = Mathf.Lerp (1f, 0f, Curve.Evaluate (FillMask.fillAmount));
				scale.y = scale.x;
				Ps.transform.localScale = scale;

				// Both bounds are inclusive, so a fill exactly at ThresholdMax or ThresholdMin
				// stops emission.
				if (FillMask.fillAmount >= ThresholdMax || FillMask.fillAmount <= ThresholdMin) {
					Ps.Stop ();
				} else if (!Ps.IsAlive ()) {
					Ps.Play ();
				}
			}
		}

		#endregion

	}
}
