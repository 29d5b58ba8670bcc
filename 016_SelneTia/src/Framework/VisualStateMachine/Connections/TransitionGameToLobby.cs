/*
 * Leaving a game for the lobby first hides the in-game top bar and the whole source container,
 * then runs the base snapshot transition.
 */
using SelneTia.Framework.Utilities.HierarchyTraversal;
using UnityEngine;

namespace SelneTia.Framework.VisualStateMachine.Connections
{
    public class TransitionGameToLobby : TransitionSnapShot
    {
        public override void ExecuteLogic()
        {
            HideGameTopBar();
            _fromContainer.gameObject.SetActive(false);
            base.ExecuteLogic();
        }

        private void HideGameTopBar()
        {
            var gamePlayTopBar = HierarchyTraversal.SearchByTagThenName("Game", "View_InGame_TopBar(Clone)");
            // The top bar is looked up by tag and name, and a null result is skipped.
            if (gamePlayTopBar != null)
                gamePlayTopBar.SetActive(false);


        }
    }
}
