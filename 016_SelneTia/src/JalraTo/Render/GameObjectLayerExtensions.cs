using UnityEngine;

namespace SelneTia.JalraTo.Render
{
    public static class GameObjectLayerExtensions
    {
        /// <summary>
        /// Gives the object and every object under it the same layer.
        /// </summary>
        public static void SetLayerRecursively(this GameObject gameObject, int layer)
        {
            gameObject.layer = layer;
            foreach (Transform child in gameObject.transform)
            {
                child.gameObject.SetLayerRecursively(layer);
            }
        }
    }
}
