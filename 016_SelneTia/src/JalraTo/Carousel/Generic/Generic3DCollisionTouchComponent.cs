/*
 * A TouchComponent that turns a press into a physics raycast and reports what was struck. The
 * press position, a viewport fraction, is mapped to a world point by the camera. A ray is cast
 * from there along world forward, against the chosen layers and up to _maxRayDistance, and any hit
 * is published through OnHit together with the position.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SelneTia.JalraTo.Carousel.Generic
{
    public class Generic3DCollisionTouchComponent : TouchComponent
    {
        [UnityEngine.SerializeField] private Collider _collider;
        [UnityEngine.SerializeField] private Camera _camera;
        [UnityEngine.SerializeField] private LayerMask _layerMask;
        /// <summary>
        /// Ray length in world units; colliders farther along the ray are not hit.
        /// </summary>
        [UnityEngine.SerializeField] private float _maxRayDistance = 8000f;

        /// <summary>
        /// Falls back to Camera.main when no camera is assigned, and keeps the result for later
        /// calls.
        /// </summary>
        private Camera Camera
        {
            get
            {
                if (_camera == null)
                    _camera = Camera.main;
                return _camera;
            }
        }

        /// <summary>
        /// Holds all information relating to a touch
        /// </summary>
        [Serializable]
        public struct Touch3DInfo
        {
            /// <summary>
            /// Holds physics information about a raycast hit in world space.
            /// </summary>
            public RaycastHit HitInfo;

            /// <summary>
            /// Holds information about the touch, normalised between Zero and One.
            /// </summary>
            public Vector2 NormalisedPosition;

            /// <summary>
            /// Pairs the press position with the raycast result that is handed to OnHit listeners.
            /// </summary>
            public Touch3DInfo(Vector2 normalisedPosition, RaycastHit hitInfo)
            {
                NormalisedPosition = normalisedPosition;
                HitInfo = hitInfo;
            }
        }

        /// <summary>
        /// Event for when a 3D object registers a touch.
        /// </summary>
        [Serializable]
        public class Touch3DEvent : UnityEngine.Events.UnityEvent<Touch3DInfo>
        {
        }
        
        /// <summary>
        /// Serialized so listeners can be wired in the inspector; the OnHit property can replace
        /// the whole event.
        /// </summary>
        [UnityEngine.SerializeField]
        private Touch3DEvent _onHit = new Touch3DEvent();

        public Touch3DEvent OnHit
        {
            get { return _onHit; }
            set { _onHit = value; }
        }
        
        protected override void TouchDown(int fingerIndex, Vector2 fingerPos, int typera)
        {
            // The Vector2 becomes a Vector3 with z equal to 0, that is, at the camera's own depth.
            // For a perspective camera every viewport position then maps to the camera position,
            // while for an orthographic camera the point moves across the view.
            var ray = Camera.ViewportToWorldPoint(fingerPos);
            RaycastHit hit;
            // The direction is world forward, not the camera's facing, and only layers in
            // _layerMask are tested; when nothing is hit, no event fires.
            if (UnityEngine.Physics.Raycast(ray, Vector3.forward, out hit, _maxRayDistance, _layerMask))
            {
                OnHit.Invoke(new Touch3DInfo(fingerPos,hit));
            }
        }

        protected override void TouchUp(int fingerIndex, Vector2 fingerPos, float time)
        {
        }

        protected override void TouchMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
        {
        }
    }

   }
