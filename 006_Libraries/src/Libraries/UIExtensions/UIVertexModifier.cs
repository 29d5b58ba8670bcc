/*
 * Snaps nearby vertices of a UI Graphic to a target point while the mesh is built, and draws
 * gizmos showing which vertices were caught. Each rebuild converts LocalPosition to world space
 * and collects every vertex within affectedDistance of it. It then replaces those vertices' x and
 * z with LocalSnapPosition's and keeps their y. Setting LocalSnapPosition, or GlobalSnapPosition,
 * which converts to local space first, marks the vertices dirty so the Graphic rebuilds. The lists
 * filled in ModifyMesh are shared with OnDrawGizmos.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Libraries.UIExtensions
{
    [ExecuteInEditMode]
    [RequireComponent(typeof (RectTransform))]
    [RequireComponent(typeof (Graphic))]
    [DisallowMultipleComponent]
    public class UIVertexModifier : MonoBehaviour, IMeshModifier
    {
        public float affectedDistance = 1;

        public Vector3 LocalPosition;

        private Vector3 _localSnapPosition;
        /// <summary>
        /// Upper bound on the local-space length of a snap point that GlobalSnapPosition accepts.
        /// </summary>
        public float MaxMagnitude = 2000f;

        public Vector3 VertexPosition;
        private Vector3 _globalSnapPosition;

        private List<int> _indexAffected = new List<int>();
        private Transform _transform;
        private List<UIVertex> _uiVertices = new List<UIVertex>();
        private List<Vector3> _vertices = new List<Vector3>();

        public Vector3 LocalSnapPosition
        {
            get { return _localSnapPosition; }
            set
            {
                _localSnapPosition = value;
                OnValidate();
            }
        }

        public Vector3 GlobalSnapPosition
        {
            get { return _globalSnapPosition; }
            set
            {
                var inverseTransformPoint = Transform.InverseTransformPoint(value);
                // A point equal to the current local snap, or at least MaxMagnitude from the local
                // origin, is ignored, and both snap fields stay unchanged.
                if (inverseTransformPoint != LocalSnapPosition && inverseTransformPoint.magnitude < MaxMagnitude)
                {
                    _globalSnapPosition = value;
                    LocalSnapPosition = inverseTransformPoint;
                }
            }
        }

        public Transform Transform
        {
            get
            {
                if (_transform == null)
                {
                    _transform = transform;
                }
                return _transform;
            }
        }

        protected void OnValidate()
        {
            GetComponent<Graphic>().SetVerticesDirty();
        }

        public void ModifyMesh(Mesh mesh)
        {
        }

        public void ModifyMesh(VertexHelper verts)
        {
            _uiVertices.Clear();
            _indexAffected.Clear();
            _vertices.Clear();

            VertexPosition = transform.TransformPoint(LocalPosition);

            for (var i = 0; i < verts.currentVertCount; i++)
            {
                var uiVertex = new UIVertex();
                verts.PopulateUIVertex(ref uiVertex, i);

                // Distance is measured in world space, so affectedDistance is in world units
                // whatever the object's scale.
                var distance = Vector3.Distance(VertexPosition, transform.TransformPoint(uiVertex.position));

                if (distance <= affectedDistance)
                {
                    _indexAffected.Add(i);
                    _uiVertices.Add(uiVertex);
                }

                _vertices.Add(transform.TransformPoint(uiVertex.position));
            }

            for (var index = 0; index < _uiVertices.Count; index++)
            {
                var vertex = _uiVertices[index];
                // Only x and z move: with LocalSnapPosition (10, 0, 0), an affected vertex at (3,
                // 7, 0) becomes (10, 7, 0).
                vertex.position = new Vector3(LocalSnapPosition.x, vertex.position.y, LocalSnapPosition.z);

                // _indexAffected[index] is the mesh index of _uiVertices[index], since both were
                // appended together.
                verts.SetUIVertex(vertex, _indexAffected[index]);
            }
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(VertexPosition, affectedDistance);

            for (var index = 0; index < _vertices.Count; index++)
            {
                // Blue marks vertices snapped on the last rebuild, white the rest.
                if (_indexAffected.Contains(index))
                {
                    Gizmos.color = Color.blue;
                }
                else
                {
                    Gizmos.color = Color.white;
                }
                Gizmos.DrawWireSphere(_vertices[index], 0.01f);
            }

            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.TransformPoint(LocalSnapPosition), 0.04f);

            Gizmos.color = Color.black;
            Gizmos.DrawWireSphere(GlobalSnapPosition, 0.03f);
        }
    }
}
