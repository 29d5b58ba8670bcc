/*
 * Enters the lobby by dispatching the ToLobby trigger, with no login data in the payload.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Debugging;

namespace SelneTia.JalraTo.Debugging.Commands
{
    public class LaunchAsGuestDebugCommand : CashmanDebugCommand
    {
        [CommandHandler(Group = "State Machine", Description = "Login as Guest")]
        public void DebugLaunchAsGuest()
        {
            Dispatch(StateMachineEvents.Triggers.ToLobby);
        }
    }
}
