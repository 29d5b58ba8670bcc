/*
 * Shows and hides an FPS counter. The FPS property finds an FPSCounter in the scene, or else loads
 * the "FPS/FPS" prefab from Resources and instantiates it, and caches the result in a static
 * field. The toggle command flips an instance flag and sets the counter's game object active to
 * match.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Debugging;
using UnityEngine;

namespace SelneTia.JalraTo.Debugging.Commands
{
    public class ToggleFpsDebugCommand : DebugCommand
    {
        private const string FPSPath = "FPS/FPS";
        /// <summary>
        /// Static, so every command instance reuses one counter. Unity's null check also treats a
        /// destroyed counter as null, and then the lookup runs again.
        /// </summary>
        private static FPSCounter _fps;
        /// <summary>
        /// Per instance and false at first, so the first toggle sets the counter active whatever
        /// state it was found in.
        /// </summary>
        private bool _fpsActive;

        private FPSCounter FPS
        {
            get
            {
                if (_fps == null)
                {
                    // A counter already in the scene is used before any new copy is made from the
                    // prefab.
                    _fps = Object.FindObjectOfType<FPSCounter>();
                    if (_fps == null)
                    {
                        var fpsPrfb = Resources.Load<GameObject>(FPSPath);
                        var fps = Instantiator.Instantiate(fpsPrfb);
                        // The counter is searched for among the instantiated object's children as
                        // well, so the prefab root need not carry the component.
                        _fps = fps.GetComponentInChildren<FPSCounter>();
                    }
                }

                return _fps;
            }
        }

        [CommandHandler(Group = "Utility", Description = "Toggle FPS")]
        public void ToggleFPS()
        {
            // This access creates the counter if needed; the later access in this branch reads the
            // cached one.
            if (FPS != null)
            {
                _fpsActive = !_fpsActive;
                FPS.gameObject.SetActive(_fpsActive);
            }
            else
            {
                Log.Warn(this, "FPSCounter not found.");
            }
        }
    }
}
