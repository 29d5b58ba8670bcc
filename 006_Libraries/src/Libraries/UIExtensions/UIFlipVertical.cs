/*
 * Mirrors a UI Graphic's mesh top to bottom about the center of its RectTransform rect by
 * rewriting each vertex's y while the mesh is built. OnValidate marks the vertices dirty so
 * inspector edits trigger a rebuild.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Libraries.UIExtensions
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof (RectTransform))]
    [RequireComponent(typeof (Graphic))]
    [ExecuteInEditMode]
    public class UIFlipVertical : MonoBehaviour, IMeshModifier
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
                // This is y' = 2*center.y - y, so with center.y 10 a vertex at 0 moves to 20; x
                // and z are kept.
                uiVertex.position = new Vector3(uiVertex.position.x,
                                                uiVertex.position.y + (rt.rect.center.y - uiVertex.position.y)*2f,
                                                uiVertex.position.z);
                verts.SetUIVertex(uiVertex, i);
            }
        }

        public void ModifyMesh(Mesh mesh)
        {
        }
    }
}
