// Stands in for UnityEngine.UI.VertexHelper, UnityEngine.UIVertex and UnityEngine.UI.IMeshModifier: the vertex list that UI mesh modifiers read and rewrite.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Vertices and triangle indices are both stored, but the indices are never read: this stub has
    /// no FillMesh to build a Mesh from them, unlike Unity's VertexHelper.
    /// </summary>
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;
    }
}

namespace UnityEngine.UI
{
    public interface IMeshModifier
    {
        void ModifyMesh(Mesh mesh);

        void ModifyMesh(VertexHelper verts);
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> _vertices = new List<UIVertex>();
        private readonly List<int> _indices = new List<int>();

        public int currentVertCount
        {
            get { return _vertices.Count; }
        }

        public void Clear()
        {
            _vertices.Clear();
            _indices.Clear();
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = _vertices[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            _vertices[i] = vertex;
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0, Vector2 uv1, Vector3 normal, Vector4 tangent)
        {
            var vertex = new UIVertex();
            vertex.position = position;
            vertex.color = color;
            vertex.uv0 = uv0;
            vertex.uv1 = uv1;
            vertex.normal = normal;
            vertex.tangent = tangent;
            _vertices.Add(vertex);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            _indices.Add(idx0);
            _indices.Add(idx1);
            _indices.Add(idx2);
        }
    }
}
