/*
 * Hides the lobby object, if one is found by tag and then name, and deactivates the game info
 * container. Only then does it run the base snapshot transition logic, so both are inactive before
 * the base logic runs.
 */
namespace SelneTia.Framework.VisualStateMachine.Connections
{
    using JalraTo.UI;
    using Utilities.HierarchyTraversal;
    using UnityEngine;


    public class TransitionGameInfoToGame : TransitionSnapShot
    {
        #region Logic

        public override void ExecuteLogic()
        {
            // seek lobby GameObject and deactivate it
            HideLobby();

            // hides GameInfo
            _fromContainer.gameObject.SetActive(false);

            base.ExecuteLogic();
        }

        #endregion

        #region Methods

        private void HideLobby()
        {
            var lobby = HierarchyTraversal.SearchByTagThenName(tag: "Lobby", name: "Lobby");
            if (lobby != null)
            {
                lobby.SetActive(false);
            }
        }

        #endregion
    }
}
