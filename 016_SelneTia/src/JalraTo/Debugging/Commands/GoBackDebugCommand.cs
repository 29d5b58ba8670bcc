/*
 * Asks the state machine to return to its previous state, using the trigger enum as the type
 * argument.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Debugging;

namespace SelneTia.JalraTo.Debugging.Commands
{
    public class GoBackDebugCommand : CashmanDebugCommand
    {
        [CommandHandler(Group = "State Machine", Description = "Go Back to previus state if you can")]
        public void GoBack()
        {
            Back<StateMachineEvents.Triggers>();
        }
    }
}
