/*
 * Debug command that fires the HighRollerLobby trigger on the state machine through the inherited
 * Dispatch helper.
 */
namespace SelneTia.Framework.Debug.Commands
{
    using Selderen.CommandHandlerSystem;

    public class GoToHighRollerTabDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "go to High Roller Lobby")]
        public void DebugGoToHighRollerTab()
        {
            Dispatch<StateMachineEvents.Triggers>(StateMachineEvents.Triggers.HighRollerLobby);
        }
    }
}
