/*
 * Flips a static flag on the debug scene loader that makes lobby loading fail, then logs the
 * flag's new state.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Core.SceneLoading.Debug;
using SelneTia.JalraTo.Debugging;
using SelneTia.Framework.Debugging;
using UnityEngine;

namespace SelneTia.JalraTo.Debug.Commands
{
    public class LoadingFunnelDebugCommands : DebugCommand
    {
        [CommandHandler(Group = "Utility", Description = "Toggle Fail Load Lobby")]
        public void ToggleFailLoadLobby()
        {
            DebugSceneLoader.IsFailLoadLobby = !DebugSceneLoader.IsFailLoadLobby;
            
            // The text is chosen from the flag after the flip, so "ON" means lobby loads now fail.
            UnityEngine.Debug.LogFormat(">> Toggled Fail to load lobby: {0}", !DebugSceneLoader.IsFailLoadLobby ? "OFF" : "ON");
        }
    }
}
