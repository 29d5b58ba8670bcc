/*
 * Debug command that flips the in-game GDK debugger: the model's current IsDebugEnabled value
 * decides whether it is disabled or enabled.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.Framework.Mvp.Models.Gdk;

namespace SelneTia.Framework.Debug.Commands
{
    public class ToggleGdkDebuggerDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Toggle GDK Debugger")]
        public void ToggleGDKDebugger()
        {
            GdkModel gdkModel = Locator.Get<GdkModel>();
            if (gdkModel.IsDebugEnabled.Value)
            {
                gdkModel.DisableInGameDebugger();
            }
            else
            {
                gdkModel.EnableInGameDebugger();
            }
        }
    }
}
