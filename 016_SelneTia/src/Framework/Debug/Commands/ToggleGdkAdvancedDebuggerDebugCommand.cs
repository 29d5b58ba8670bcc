/*
 * Debug command that reads the GDK model's advanced-debug flag and calls the disable method when
 * it is set and the enable method when it is not.
 */
using SelneTia.Framework.Mvp.Models.Gdk;
using Selderen.CommandHandlerSystem;

namespace SelneTia.Framework.Debug.Commands
{
    public class ToggleGdkAdvancedDebuggerDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Toggle Advanced GDK Debugger")]
        public void ToggleAdvancedGDKDebugger()
        {
            GdkModel gdkModel = Locator.Get<GdkModel>();
            // The current value picks the action, so each call reverses whatever state the model
            // reports now.
            if (gdkModel.IsAdvancedDebugEnabled.Value)
            {
                gdkModel.DisableAdvancedInGameDebugger();
            }
            else
            {
                gdkModel.EnableAdvancedInGameDebugger();
            }
        }
    }
}
