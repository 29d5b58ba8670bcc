/*
 * Swaps the requested scene path for a fixed substitute path when the debug flag for the game or
 * lobby scene is set, and sends that path straight to StartSceneLoading. Any other path, or a flag
 * that is cleared, goes to the normal loader.
 */
using SelneTia.JalraTo.Mvp.Models.Assets;

namespace SelneTia.JalraTo.Core.SceneLoading.Debug
{
    internal class DebugSceneLoader : SceneLoader
    {
        internal DebugSceneLoader(IAssetModel assetModel) : base(assetModel)
        {
        }

        /// <summary>
        /// These flags are static, so every instance shares them and they stay set until cleared.
        /// </summary>
        public static bool IsFailLoadLobby { get; set; }
        public static bool IsFailLoadGame { get; set; }

        public override SelneTia.CyleBex.Core.Promises.IPromise LoadScene(string scenePath, bool additive = true, bool asyncronous = true)
        {
            bool FailLoad = false;
            switch (scenePath)
            {
                case "game/GameScene":
                    FailLoad = IsFailLoadGame;
                    break;
                case "lobby3d/lobby3d":
                    FailLoad = IsFailLoadLobby;
                    break;
            }

            if (FailLoad)
            {
                return StartSceneLoading("not_a_bunlde/this_is_not_a_scene.unity", additive, asyncronous);
            }

            return base.LoadScene(scenePath, additive, asyncronous);
        }
    }
}
