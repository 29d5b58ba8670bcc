/*
 * Queues the steps that show a game category in the lobby carousel. When a game is open, it queues
 * a BackToLobby trigger and ends the game. In every case it then queues a wait for the lobby
 * screen, followed by the carousel category change.
 */
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Game;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation
{
    public class NavigateToCategoryActions : AbstractActionsCreatingActionsQueue
    {
        private readonly GameCategory _category;

        public NavigateToCategoryActions(GameCategory category, int priority) : base("NavigateToCategoryActionsQueue", priority)
        {
            _category = category;
        }

        private bool IsInASlot => Locator.Get<ICashmanGameModel>().HasCurrentGame;

        protected override void CreateActions()
        {
            if (IsInASlot)
            {
                AddAction(new NavigateToStateAction(StateMachineEvents.Triggers.BackToLobby, ActionsPriorities.Default));
                // EndGame is called while the queue is being built, not when the queued navigation
                // runs, so the game ends before the BackToLobby trigger executes.
                Locator.Get<IGdkModel>().EndGame(true);
            }

            AddAction(new WaitForScreenLocationAction(WaitForScreenLocationAction.Location.Lobby));
            AddAction(new ChangeCategoryInCarouselAction(_category, ActionsPriorities.Default));
        }

        public override string ToString()
        {
            return $"[Navigate to category {_category}";
        }
    }
}
