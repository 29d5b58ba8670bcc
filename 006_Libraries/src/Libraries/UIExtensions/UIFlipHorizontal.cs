/*
 * Mirrors a UI Graphic's mesh left to right about the center of its RectTransform rect by
 * rewriting each vertex's x while the mesh is built. OnValidate marks the vertices dirty so
 * inspector edits trigger a rebuild.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Libraries.UIExtensions
{
    [RequireComponent(typeof (RectTransform))]
    [RequireComponent(typeof (Graphic))]
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    public class UIFlipHorizontal : MonoBehaviour, IMeshModifier
    {
        protected void OnValidate()
        {
            GetComponent<Graphic>().SetVerticesDirty();
        }

        public void ModifyMesh(VertexHelper verts)
        {
            var rt = transform as RectTransform;

            for (var i = 0; i < verts.currentVertCount; i++)
            {
                var uiVertex = new UIVertex();
                verts.PopulateUIVertex(ref uiVertex, i);
                // This is x' = 2*center.x - x, so with center.x 0 a vertex at -50 moves to 50; y
                // and z are kept.
                uiVertex.position = new Vector3(uiVertex.position.x + (rt.rect.center.x - uiVertex.position.x)*2f,
                                                uiVertex.position.y,
                                                uiVertex.position.z);
                verts.SetUIVertex(uiVertex, i);
            }
        }

        public void ModifyMesh(Mesh mesh)
        {
        }
    }
}
