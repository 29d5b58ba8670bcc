/*
 * Sends one world position to a set of UI vertex modifiers by setting each one's
 * `GlobalSnapPosition`. The instance method uses the serialized list and the static overload uses
 * a given array. Only the instance method remembers the position, and the gizmo draws a small cyan
 * sphere at the last one.
 */
namespace SelneTia.JalraTo.Render
{
    using System.Collections.Generic;
    using Utilities;
    using Libraries.UIExtensions;
    using UnityEngine;

    [ExecuteInEditMode]
    public class VertexModifierSnapper : MonoBehaviour
    {
        public List<UIVertexModifier> VerticesModifier = new List<UIVertexModifier>();
        private Vector3 _lastGlobalPointPosition = Vector3.zero;

        public void SnapVertices(Vector3 globalPointPosition)
        {
            for (int i = 0; i < VerticesModifier.Count(); i++)
            {
                var vertexModifier = VerticesModifier[i];
                // Null entries, including destroyed modifiers, are skipped so the remaining ones
                // still get the position.
                if (vertexModifier != null)
                {
                    vertexModifier.GlobalSnapPosition = globalPointPosition;
                }
            }

            _lastGlobalPointPosition = globalPointPosition;
        }

        /// <summary>
        /// Passes one world position to the given modifiers; null entries are skipped.
        /// </summary>
        public static void SnapVertices(Vector3 globalPointPosition, UIVertexModifier[] verticesModifier)
        {
            // The array itself must not be null; only its entries are checked.
            for (int i = 0; i < verticesModifier.Length; i++)
            {
                if (verticesModifier[i] != null)
                {
                    verticesModifier[i].GlobalSnapPosition = globalPointPosition;
                }
            }
        }

        void OnDrawGizmos()
        {
            Gizmos.color = Color.cyan;
            // Shows the last position passed to the instance method; calls to the static overload
            // do not move it.
            Gizmos.DrawWireSphere(_lastGlobalPointPosition,0.01f);
        }
    }
}
