using UnityEngine;

namespace SelneTia.JalraTo.Fx
{
    /// <summary>
    /// Places UI elements over scene objects.
    /// </summary>
    public static class UIUtils
    {
        /// <summary>
        /// The canvas-local point over a world position seen by the given camera.
        /// </summary>
        public static Vector3 WorldToUISpace(Canvas parentCanvas, Vector3 worldPosition, Camera camera)
        {
            Vector2 screenPosition = RectTransformUtility.WorldToScreenPoint(camera, worldPosition);
            Vector2 localPosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parentCanvas.transform as RectTransform, screenPosition, parentCanvas.worldCamera, out localPosition);
            return localPosition;
        }
    }
}
