using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Overlay
{
	/// <summary>
	/// Holds the blur for Layer while enabled, so each enable is matched by exactly one disable.
	/// </summary>
	public class AutoBlurOverlay : AbstractBlurOverlay
	{
		/// <summary>
		/// Set by a caller that wants the next enable or disable without the fade; the shared
		/// BlurOverlayView fades every change alike, so it is only kept here.
		/// </summary>
		public bool OverridesFadeTime;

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
