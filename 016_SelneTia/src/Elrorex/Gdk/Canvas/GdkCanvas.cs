using UnityEngine;

namespace Elrorex.Gdk.Canvas
{
    /// <summary>
    /// Places the game canvas on the display. In portrait the width and height are swapped.
    /// </summary>
    public class GdkCanvas
    {
        public Rect GetCanvas(int displayX, int displayY, bool portrait, SupportedPlatform platform)
        {
            if (portrait)
            {
                return new Rect(0f, 0f, displayY, displayX);
            }

            return new Rect(0f, 0f, displayX, displayY);
        }
    }
}
