/*
 * A UI Graphic that draws nothing, so its rect can take part in the UI as a Graphic without
 * drawing anything, with a green outline of its rect when selected in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.UI
{
    public class EmptyGraphic : Graphic
    {
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }

        public void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;

            var rectTransform = GetComponent<RectTransform>();
            var worldCorners = new Vector3[4];
            rectTransform.GetWorldCorners(worldCorners);
            for (var i = 0; i < worldCorners.Length; i++)
            {
                // Joins each corner to the next one; (i + 1) % 4 turns index 3 back to 0 to close
                // the outline.
                Gizmos.DrawLine(worldCorners[i], worldCorners[(i + 1) % 4]);
            }
        }
    }
}
