using UnityEngine;

namespace SelneTia.JalraTo.Core.Extensions
{
    /// <summary>
    /// Engine values and objects the code asks for in more than one place.
    /// </summary>
    public static class UnityExtensions
    {
        /// <summary>
        /// Folder of the files shipped with the app; on some platforms only a URL reaches it.
        /// </summary>
        public static string StreamingAssetsPath
        {
            get { return Application.streamingAssetsPath; }
        }

        /// <summary>
        /// The component of that type on the same object, added first when there is none.
        /// </summary>
        public static T EnsureComponent<T>(this Component component) where T : Component
        {
            T found = component.GetComponent<T>();
            return found != null ? found : component.gameObject.AddComponent<T>();
        }

        /// <summary>
        /// Gives the object and every object under it the same tag.
        /// </summary>
        public static void SetTagRecursively(this GameObject gameObject, string tag)
        {
            gameObject.tag = tag;
            foreach (Transform child in gameObject.transform)
            {
                child.gameObject.SetTagRecursively(tag);
            }
        }

        /// <summary>
        /// A texture of the given size filled with one colour.
        /// </summary>
        public static Texture2D CreateTextureWithColor(int width, int height, Color color)
        {
            var texture = new Texture2D(width, height);
            var pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = color;
            }
            texture.SetPixels(pixels);
            texture.Apply();
            return texture;
        }
    }
}
