/*
 * Leaves a game for the lobby by hiding the in-game top bar, deactivating the source container and
 * then running the base snapshot logic. The top bar is looked up by the Game tag and then by its
 * instance name; when it is absent, only the hiding step is skipped.
 */
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.JalraTo.Utilities.HierarchyTraversal;
using SelneTia.Framework.Utilities;
using UnityEngine;

namespace SelneTia.JalraTo.VisualStateMachine.Connections
{
    /// <summary>
    /// 	Move the game instance on th ecurrent _fromContainer. 
    /// 	=> Hide and deactivate _fromContainer
    /// </summary>
    public class TransitionGameToLobby : TransitionSnapShot
    {
        private static readonly string GameTag = "Game";

        public override void ExecuteLogic()
        {
            HideGameTopBar();
            _fromContainer.gameObject.SetActive(false);
            base.ExecuteLogic();
        }

        void HideGameTopBar()
        {
            GameObject ingame = HierarchyTraversal.SearchByTagThenName(GameTag, "View_InGame_TopBar(Clone)");
            if (ingame != null)
            {
                ingame.SetActive(false);
            }

        }

    }
}
