/*
 * Mirrors a UI Graphic's mesh top to bottom about the centre of its RectTransform, each time the
 * Graphic rebuilds its vertices, including in edit mode.
 */
namespace SelneTia.JalraTo.Core.Components.UI {
    using UnityEngine;
    using UnityEngine.UI;


    [
        RequireComponent(typeof(RectTransform)),
        RequireComponent(typeof(Graphic)),
        ExecuteInEditMode,
        DisallowMultipleComponent
    ]
    public class UIFlipVertical : MonoBehaviour, IMeshModifier {
        /// <summary>
        /// Forces a vertex rebuild after inspector edits so that the flip is applied again.
        /// </summary>
        protected void OnValidate() => GetComponent<Graphic>().SetVerticesDirty();
		
        public void ModifyMesh(VertexHelper verts) {
	        RectTransform rectTransform = transform as RectTransform;
	        for(int i = 0; i < verts.currentVertCount; i++) {
		        var vert = new UIVertex();
		        verts.PopulateUIVertex(ref vert, i);
		        // The formula y + (cy - y) * 2 equals 2cy - y; with a centre y of -10, a vertex at
		        // y 0 lands at -20.
		        vert.position = new Vector3(
			        vert.position.x,                                                          // Keep original X
			        vert.position.y + (rectTransform.rect.center.y - vert.position.y) * 2,    // Flip Y
			        vert.position.z                                                           // Keep original Z
		        );
		        verts.SetUIVertex(vert, i);
	        }
        }
		
        public void ModifyMesh(Mesh mesh) { }
    }
}
