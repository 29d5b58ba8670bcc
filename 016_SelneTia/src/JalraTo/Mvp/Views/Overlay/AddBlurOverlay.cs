/*
 * Waits delay seconds after Start, then adds one Show request for Layer to the shared blur counts.
 */
using UnityEngine;
using System.Collections;

namespace SelneTia.JalraTo.Mvp.Views.Overlay
{
    public class AddBlurOverlay : AbstractBlurOverlay
    {
        public float delay;

        IEnumerator Start()
        {
            yield return new WaitForSeconds(delay);
            BlurOverlayView.Show(Layer);
        }

    }
}
