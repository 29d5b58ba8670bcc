using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Overlay
{
	/// <summary>
	/// Holds the blur for Layer while enabled, so each enable is matched by exactly one disable.
	/// </summary>
	public class AutoBlurOverlay : AbstractBlurOverlay
	{
		void OnEnable()
		{
			BlurOverlayView.Show(Layer);
		}

		void OnDisable()
		{
			BlurOverlayView.Hide(Layer);
		}
	}
}
