/*
 * Modifies a UI graphic's mesh so its four corner vertices carry 0–1 coordinates in the second UV
 * channel. OnValidate marks the vertices dirty, so inspector edits rebuild the mesh, in edit mode
 * as well.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Core.Components.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(Graphic))]
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    public class InjectUVs : MonoBehaviour, IMeshModifier
    {
        protected void OnValidate()
        {
            GetComponent<Graphic>().SetVerticesDirty();
        }

        /// <summary>
        /// This expects vertices 0 to 3 to exist, as in a single quad. The corners map as 0 to
        /// (0,0), 1 to (0,1), 2 to (1,1) and 3 to (1,0); the repeated calls write the same values
        /// again.
        /// </summary>
        public void ModifyMesh(VertexHelper verts)
        {
            SetUV1ToVertex(0, new Vector2(0, 0), verts);
            SetUV1ToVertex(1, new Vector2(0, 1), verts);
            SetUV1ToVertex(3, new Vector2(1, 0), verts);
            SetUV1ToVertex(3, new Vector2(1, 0), verts);
            SetUV1ToVertex(1, new Vector2(0, 1), verts);
            SetUV1ToVertex(2, new Vector2(1, 1), verts);
        }

        public void ModifyMesh(Mesh mesh)
        {
        }

        /// <summary>
        /// UIVertex is a struct, so the vertex is read, changed and written back by index.
        /// </summary>
        public void SetUV1ToVertex(int vertexIndex, Vector2 uv1, VertexHelper verts)
        {
            UIVertex vertex = new UIVertex();
            verts.PopulateUIVertex(ref vertex, vertexIndex);
            vertex.uv1 = uv1;
            verts.SetUIVertex(vertex, vertexIndex);
        }

    }
}
