// Stands in for UnityEngine.Material: a shader with the named values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            if (source == null)
            {
                return;
            }
            // The copy leaves renderQueue, mainTextureScale and mainTextureOffset at their
            // defaults, whereas Unity's copy carries them over with the other properties.
            shader = source.shader;
            name = source.name;
            foreach (var pair in source._floats)
            {
                _floats[pair.Key] = pair.Value;
            }
            foreach (var pair in source._colors)
            {
                _colors[pair.Key] = pair.Value;
            }
            foreach (var pair in source._vectors)
            {
                _vectors[pair.Key] = pair.Value;
            }
            foreach (var pair in source._textures)
            {
                _textures[pair.Key] = pair.Value;
            }
        }

        public Shader shader { get; set; }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        public Vector2 mainTextureOffset { get; set; }

        /// <summary>
        /// Reads -1 until set in this stub; Unity's getter returns the shader's queue when the
        /// material sets none.
        /// </summary>
        public int renderQueue { get; set; } = -1;

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            _vectors[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            _textures[name] = value;
        }

        public Texture GetTexture(string name)
        {
            Texture value;
            return _textures.TryGetValue(name, out value) ? value : null;
        }
    }
}
