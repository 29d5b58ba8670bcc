// Stand-in for UnityEngine.RectTransformUtility (Unity engine): world to screen points and back into a rect, by the plain camera of this stand-in
// (its viewport points are world points); with no camera, as for an overlay canvas, world x and y are screen points.
namespace UnityEngine
{
    public sealed class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            return new Vector2(worldPoint.x * Screen.width, worldPoint.y * Screen.height);
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 worldPoint = cam == null
                ? new Vector3(screenPoint.x, screenPoint.y, 0f)
                : new Vector3(screenPoint.x / Screen.width, screenPoint.y / Screen.height, 0f);
            Vector3 local = rect.InverseTransformPoint(worldPoint);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}
