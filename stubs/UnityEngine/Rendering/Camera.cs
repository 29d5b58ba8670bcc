// Stands in for UnityEngine.Camera: keeps its render target, mask, depth and clear flags; Render draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private static readonly List<Camera> _cameras = new List<Camera>();

        public static Camera main
        {
            get
            {
                _cameras.RemoveAll(camera => camera == null);
                foreach (var camera in _cameras)
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                _cameras.RemoveAll(camera => camera == null);
                return _cameras.FindAll(camera => camera.isActiveAndEnabled).ToArray();
            }
        }

        public RenderTexture targetTexture { get; set; }

        public int cullingMask { get; set; } = -1;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public float depth { get; set; }

        public Matrix4x4 cameraToWorldMatrix
        {
            get { return transform.localToWorldMatrix; }
        }

        public Camera()
        {
            _cameras.Add(this);
        }

        public void Render()
        {
        }

        /// <summary>
        /// With nothing projected, viewport points are taken as world points at the given depth.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        /// <summary>
        /// The ray always points along world forward from the screen point at the camera's z,
        /// ignoring the camera's rotation and projection; Unity casts it through the camera's view.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, position.y, transform.position.z), Vector3.forward);
        }
    }
}
