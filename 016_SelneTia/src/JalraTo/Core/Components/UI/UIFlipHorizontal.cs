/*
 * Mirrors a UI Graphic's mesh left to right about the centre of its RectTransform, in edit mode as
 * well as play mode, each time Unity UI rebuilds the Graphic's vertices and passes them through
 * ModifyMesh.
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
    public class UIFlipHorizontal :  MonoBehaviour, IMeshModifier {
        /// <summary>
        /// Marking the vertices dirty after an inspector change makes the Graphic rebuild its mesh
        /// and run ModifyMesh again.
        /// </summary>
        protected void OnValidate() => GetComponent<Graphic>().SetVerticesDirty();
		
        public void ModifyMesh(VertexHelper verts) {
	        RectTransform rectTransform = this.transform as RectTransform;
	        for(int i = 0; i < verts.currentVertCount; i++) {
		        var vert = new UIVertex();
		        verts.PopulateUIVertex(ref vert, i);
		        // The formula x + (cx - x) * 2 equals 2cx - x; with a centre x of 5, a vertex at x
		        // 10 moves to 0.
		        vert.position = new Vector3(
                    vert.position.x + (rectTransform.rect.center.x - vert.position.x) * 2 ,  // Flip X
                    vert.position.y ,                                                        // Keep original Y
                    vert.position.z                                                          // Keep original Z
                );
		        verts.SetUIVertex(vert, i);
	        }
        }
        public void ModifyMesh(Mesh mesh) { }
    }
}
