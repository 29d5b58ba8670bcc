using UnityEngine.SceneManagement;

namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    /// <summary>
    /// Scene lookups by the scene's path as the asset mapper knows it.
    /// </summary>
    public static class SceneUtil
    {
        /// <summary>
        /// Looks the scene up by the last path segment only, so "levels/lobby3d" finds the loaded
        /// scene named "lobby3d".
        /// </summary>
        public static Scene GetScene(string scenePath)
        {
            var nameParts = scenePath.Split('/');

            return SceneManager.GetSceneByName(nameParts[nameParts.Length - 1]);
        }
    }
}
