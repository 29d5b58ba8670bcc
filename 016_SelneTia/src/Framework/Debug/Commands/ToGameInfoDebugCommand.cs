/*
 * Debug command that dispatches the ToGameInfo trigger with a payload built from the default game
 * category and the fixed number 19.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.DataContracts;


namespace SelneTia.Framework.Debug.Commands
{
    public class ToGameInfoDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Go to GameInfo scroller")]
        public void DebugGoToGameInfo()
        {
            GameInfoPayload payload = new GameInfoPayload(GameCategory.Default, 19);
            Dispatch(StateMachineEvents.Triggers.ToGameInfo, payload);
        }
    }
}
