/*
 * Opens the game info scroller on the High Roller category by dispatching ToGameInfo with a
 * payload that selects the Information view.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Debugging;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands
{
    public class ToGameInfoDebugCommand : CashmanDebugCommand
    {
        [CommandHandler(Group = "State Machine", Description = "Go to GameInfo scroller")]
        public void DebugGoToGameInfo()
        {
            GameInfoPayload payload = new GameInfoPayload(GameCategory.HighRoller, GameInfoPayload.GameInfoActiveState.Information);
            Dispatch(StateMachineEvents.Triggers.ToGameInfo, payload);
        }
    }
}
