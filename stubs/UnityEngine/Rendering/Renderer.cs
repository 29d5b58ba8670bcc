// Stands in for UnityEngine Renderer, SpriteRenderer, MeshRenderer, MeshFilter, Mesh, TextMesh, SortingLayer, GL and StaticBatchingUtility: they keep what is set on them and draw nothing (GL calls a native plug-in's render event).
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public Material material { get; set; }

        public int sortingLayerID { get; set; }

        public string sortingLayerName { get; set; }

        public int sortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        private Color _color = Color.white;

        public Sprite sprite { get; set; }

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public Vector2 size { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }

    }

    public struct BoneWeight
    {
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; }

        public int[] triangles { get; set; }

        public Vector2[] uv { get; set; }

        public Vector2[] uv2 { get; set; }

        public Vector2[] uv3 { get; set; }

        public Vector2[] uv4 { get; set; }

        public Vector4[] tangents { get; set; }

        public Vector3[] normals { get; set; }

        public Color[] colors { get; set; }

        public Color32[] colors32 { get; set; }

        public Matrix4x4[] bindposes { get; set; }

        public BoneWeight[] boneWeights { get; set; }

        public Bounds bounds { get; set; }
    }

    public sealed class TextMesh : Component
    {
        private Color _color = Color.white;

        public string text { get; set; }

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }
    }

    public struct SortingLayer
    {
        private static readonly SortingLayer[] _layers = { new SortingLayer(0, "Default") };

        private readonly int _id;
        private readonly string _name;

        private SortingLayer(int id, string name)
        {
            _id = id;
            _name = name;
        }

        public int id
        {
            get { return _id; }
        }

        public string name
        {
            get { return _name; }
        }

        /// <summary>
        /// Only the built-in Default layer exists here.
        /// </summary>
        public static SortingLayer[] layers
        {
            get { return (SortingLayer[])_layers.Clone(); }
        }

        public static bool IsValid(int id)
        {
            foreach (var layer in _layers)
            {
                if (layer.id == id)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static class GL
    {
        private delegate void RenderingEvent(int eventId);

        /// <summary>
        /// No render thread runs: the native plug-in's render function is called at once, on the
        /// main thread, in the frame that issues it.
        /// </summary>
        public static void IssuePluginEvent(IntPtr callback, int eventID)
        {
            if (callback != IntPtr.Zero)
            {
                Marshal.GetDelegateForFunctionPointer<RenderingEvent>(callback)(eventID);
            }
        }

        public static void InvalidateState()
        {
        }
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Nothing is drawn, so the meshes stay as they are.
        /// </summary>
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot)
        {
        }
    }
}
