/*
 * Debug command that switches Unity's default logger on and off, logging a message about the
 * change.
 */
using Selderen.CommandHandlerSystem;
using UnityEngine;

namespace SelneTia.Framework.Debug.Commands
{
    public class ToggleLogDebugCommand : DebugBehaviour
    {
        /// <summary>
        /// Static and starting true; it holds this command's own idea of the state and is never
        /// read back from the logger.
        /// </summary>
        private static bool _logEnabled = true;

        [CommandHandler]
        public void ToggleLog()
        {
            _logEnabled = !_logEnabled;
            // The logger is enabled before the message and disabled after it, so in both
            // directions the message is written while logging is still on.
            if (_logEnabled)
            {
                UnityEngine.Debug.logger.logEnabled = _logEnabled;
                UnityEngine.Debug.Log("Enabling log...");
            }
            else
            {
                UnityEngine.Debug.Log("Disabling log...");
                UnityEngine.Debug.logger.logEnabled = _logEnabled;
            }
        }
    }
}
