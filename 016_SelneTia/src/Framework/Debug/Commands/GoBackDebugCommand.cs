/*
 * Debug command that asks the state machine, through the inherited Back helper, to return to its
 * previous state.
 */
namespace SelneTia.Framework.Debug.Commands
{
    using Selderen.CommandHandlerSystem;

    public class GoBackDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Go Back to previus state if you can")]
        public void GoBack()
        {
            Back<StateMachineEvents.Triggers>();
        }
    }
}
