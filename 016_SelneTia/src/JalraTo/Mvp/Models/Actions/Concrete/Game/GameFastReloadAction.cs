/*
 * Fires the GameFastReload state trigger at GameFastReload priority. Before that, it tells the
 * game model to stop waiting for the lobby.
 */
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Game;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Game
{
    public class GameFastReloadAction : NavigateToStateAction, ILocatorDependentAction
    {
        public GameFastReloadAction()
            : base(StateMachineEvents.Triggers.GameFastReload, ActionsPriorities.GameFastReload) {}

        public IModelLocator Locator { protected get; set; }

        public override void InternalExecute()
        {
            // Runs before the base trigger fires, so the wait has already ended when the reload
            // state is entered.
            Locator.Get<IGdkModel>().StopWaitingForLobby();
            base.InternalExecute();
        }
    }
}
