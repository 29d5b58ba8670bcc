/*
 * Debug command that fires the OpenSettings trigger on the state machine through the inherited
 * Dispatch helper.
 */
namespace SelneTia.Framework.Debug.Commands
{
    using Selderen.CommandHandlerSystem;

    public class OpenSettingsDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "open settings")]
        public void DebugOpenSettings()
        {
            Dispatch<StateMachineEvents.Triggers>(StateMachineEvents.Triggers.OpenSettings);
        }
    }
}
