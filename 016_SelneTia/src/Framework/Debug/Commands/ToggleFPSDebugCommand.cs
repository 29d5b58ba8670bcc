/*
 * Debug command that switches the scene's StatsMonitor between its debug panel and FPS panel and
 * logs the new mode, or logs a warning when no monitor was found.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex.Core.Logging;
using StatsMonitor;
using UnityEngine;

namespace SelneTia.Framework.Debug.Commands
{
    public class ToggleFPSDebugCommand : DebugBehaviour
    {
        /// <summary>
        /// Static, so every instance of this command shares one monitor; a lookup only runs in
        /// Start while this is still null.
        /// </summary>
        private static global::StatsMonitor.StatsMonitor _monitor;

        private void Start()
        {
            if (_monitor == null)
            {
                _monitor = FindObjectOfType<global::StatsMonitor.StatsMonitor>();
            }
        }

        [CommandHandler]
        public void ToggleFPS()
        {
            if (_monitor != null)
            {
                // Any mode other than DebugPanel switches to DebugPanel; only DebugPanel switches
                // to FpsPanel.
                _monitor.Mode = _monitor.Mode == Mode.DebugPanel ? Mode.FpsPanel : Mode.DebugPanel;
                Log.Info(nameof(StatsMonitor), _monitor.Mode.ToString());
            }
            else
            {
                Log.Warn(this, "StatsMonitor not found.");
            }
        }
    }
}
