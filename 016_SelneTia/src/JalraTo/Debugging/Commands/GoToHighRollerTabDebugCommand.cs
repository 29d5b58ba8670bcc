/*
 * Switches the game model to the High Roller category and then dispatches the trigger that returns
 * to the lobby.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Debugging;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands
{
    public class GoToHighRollerTabDebugCommand : CashmanDebugCommand
    {
        /// <summary>
        /// Looks the model up through Get on every access, not caching it.
        /// </summary>
        protected ICashmanGameModel GameModel
        {
            get { return Get<ICashmanGameModel>(); }
        }
        
        [CommandHandler(Group = "State Machine", Description = "go to High Roller Lobby")]
        public void DebugGoToHighRollerTab()
        {
            // The category is changed before the dispatch, so the model already holds High Roller
            // when BackToLobby is handled.
            GameModel.ChangeCurrentCategory(GameCategory.HighRoller);
            Dispatch(StateMachineEvents.Triggers.BackToLobby);
        }
    }
}
