// Stand-in for UnityEngine.RectTransformUtility (Unity engine): world to screen points, by the plain camera of this stand-in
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
    }
}
