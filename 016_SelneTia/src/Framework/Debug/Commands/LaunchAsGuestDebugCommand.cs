/*
 * Debug command labelled as a guest login that only dispatches the ToLobby state-machine trigger
 * and makes no login call of its own.
 */
namespace SelneTia.Framework.Debug.Commands
{
    using Selderen.CommandHandlerSystem;

    public class LaunchAsGuestDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Login as Guest")]
        public void DebugLaunchAsGuest()
        {
            Dispatch<StateMachineEvents.Triggers>(StateMachineEvents.Triggers.ToLobby);
        }
    }
}
