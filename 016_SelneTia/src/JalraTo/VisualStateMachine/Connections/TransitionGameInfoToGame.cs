using UnityEngine;
using SelneTia.JalraTo.Utilities.HierarchyTraversal;
namespace SelneTia.JalraTo.VisualStateMachine.Connections
{

    /// <summary>
    /// 	Move the game Info instance on th ecurrent _fromContainer. 
    /// 	=> Hide and deactivate _fromContainer
    /// </summary>
    public class TransitionGameInfoToGame : TransitionSnapShot
    {
        /// <summary>
        /// The lobby is hidden and the source container switched off before the base logic runs, so
        /// neither is visible during what the base does next.
        /// </summary>
        public override void ExecuteLogic() 
        {
            HideLobby();
            _fromContainer.gameObject.SetActive(false);
            base.ExecuteLogic();
        }

        void HideLobby()
        {
            // Lookup is by tag, then name; a missing lobby is skipped rather than treated as an
            // error.
            var lobby = HierarchyTraversal.SearchByTagThenName("Lobby", "Lobby");
            if (lobby != null)
            {
                lobby.SetActive(false);
            } 
        }
    }
}
