// Stands in for UnityEngine.Sprite, UnityEngine.Sprites.DataUtility and UnityEngine.U2D SpriteAtlas/SpriteAtlasManager: sprites are a texture with a rectangle; a sprite no one can load is a blank one.
using System;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Texture2D _texture;
        private Rect _rect;
        private Vector2 _pivot;

        public Sprite()
        {
        }

        public Texture2D texture
        {
            get { return _texture; }
        }

        public Rect rect
        {
            get { return _rect; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
        }

        /// <summary>
        /// The texture coordinates of the sprite's four corners; a sprite without a sized texture
        /// covers the whole of it.
        /// </summary>
        public Vector2[] uv
        {
            get
            {
                float w = _texture != null ? _texture.width : 0f;
                float h = _texture != null ? _texture.height : 0f;
                if (w <= 0f || h <= 0f)
                {
                    return new[] { new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(0f, 0f), new Vector2(1f, 0f) };
                }
                float xMin = _rect.x / w;
                float xMax = (_rect.x + _rect.width) / w;
                float yMin = _rect.y / h;
                float yMax = (_rect.y + _rect.height) / h;
                return new[] { new Vector2(xMin, yMax), new Vector2(xMax, yMax), new Vector2(xMin, yMin), new Vector2(xMax, yMin) };
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            var sprite = new Sprite();
            sprite._texture = texture;
            sprite._rect = rect;
            sprite._pivot = pivot;
            return sprite;
        }
    }
}

namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        /// <summary>
        /// A sprite is never packed here, so it covers its whole texture.
        /// </summary>
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            return new Vector4(0f, 0f, 1f, 1f);
        }

        /// <summary>
        /// No sprite is trimmed, so there is no padding.
        /// </summary>
        public static Vector4 GetPadding(Sprite sprite)
        {
            return Vector4.zero;
        }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        private Sprite[] _sprites = new Sprite[0];

        public int spriteCount
        {
            get { return _sprites.Length; }
        }

        /// <summary>
        /// No atlas holds real art, so a name it does not hold gets none.
        /// </summary>
        public Sprite GetSprite(string name)
        {
            foreach (var sprite in _sprites)
            {
                if (sprite != null && sprite.name == name)
                {
                    return sprite;
                }
            }
            return null;
        }

        public int GetSprites(Sprite[] sprites)
        {
            var count = Math.Min(sprites.Length, _sprites.Length);
            Array.Copy(_sprites, sprites, count);
            return count;
        }
    }

    public static class SpriteAtlasManager
    {
        public static event Action<string, Action<SpriteAtlas>> atlasRequested;

        public static event Action<SpriteAtlas> atlasRegistered;
    }
}
