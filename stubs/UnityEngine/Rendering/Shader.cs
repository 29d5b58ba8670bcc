// Stands in for UnityEngine.Shader: a named shader and the global keywords and values set on all shaders; nothing is compiled.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly HashSet<string> _keywords = new HashSet<string>();
        private static readonly Dictionary<string, Matrix4x4> _matrices = new Dictionary<string, Matrix4x4>();

        /// <summary>
        /// No shader can be loaded, so every name finds a blank one that carries the name.
        /// </summary>
        public static Shader Find(string name)
        {
            var shader = new Shader();
            shader.name = name;
            return shader;
        }

        public static void EnableKeyword(string keyword)
        {
            _keywords.Add(keyword);
        }

        public static void DisableKeyword(string keyword)
        {
            _keywords.Remove(keyword);
        }

        public static bool IsKeywordEnabled(string keyword)
        {
            return _keywords.Contains(keyword);
        }

        public static void SetGlobalMatrix(string name, Matrix4x4 value)
        {
            _matrices[name] = value;
        }
    }
}
