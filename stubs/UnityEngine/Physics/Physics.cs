// Stands in for UnityEngine Physics, Collider and RaycastHit: there is no physics world, so no ray hits anything.
namespace UnityEngine
{
    public class Collider : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public Vector2 textureCoord { get; set; }

        public Collider collider { get; set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        /// <summary>
        /// maxDistance and layerMask are ignored here; Unity uses them to limit the cast.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }
}
