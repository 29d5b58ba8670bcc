/*
 * Waits delay seconds after Start, then withdraws one Show request for Layer; removals beyond zero
 * are ignored.
 */
using UnityEngine;
using System.Collections;

namespace SelneTia.JalraTo.Mvp.Views.Overlay
{
	public class RemoveBlurOverlay : AbstractBlurOverlay
	{
		public float delay;

		IEnumerator Start()
		{
			yield return new WaitForSeconds(delay);
			BlurOverlayView.Hide(Layer);
		}
	}
}
