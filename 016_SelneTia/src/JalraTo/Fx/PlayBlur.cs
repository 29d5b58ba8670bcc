/*
 * Turns on the referenced AutoBlurOverlay component when called, and does nothing if none is
 * assigned.
 */
using UnityEngine;
using SelneTia.JalraTo.Mvp.Views.Overlay;

namespace SelneTia.JalraTo.Fx
{
    public class PlayBlur : MonoBehaviour
    {
        public AutoBlurOverlay theblur;

        public void enableBlurBackground()
        {
            if (theblur != null)
            {
                this.theblur.enabled = true;
            }
        }
    }
}
