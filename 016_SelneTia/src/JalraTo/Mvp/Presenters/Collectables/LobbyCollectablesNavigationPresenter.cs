/*
 * Lobby entry to collectables: it uses the shop collectables action priority and, before the
 * shared navigation steps, stops every coroutine in the lobby coroutine group.
 */
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables
{
    public class LobbyCollectablesNavigationPresenter : CollectablesNavigationPresenter
    {
        protected override int NavigationActionPriority
        {
            get { return ActionsPriorities.ShopCollectablesAction; }
        }
        
        public override void NavigateToCollectables()
        {
            CoroutineScheduler.Instance.StopAllCoroutineGroup(CoroutineScheduler.CoroutineGroupType.LobbyGroup);
            base.NavigateToCollectables();
        }
    }
}
