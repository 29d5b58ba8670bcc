/*
 * Ends the game's wait for the lobby when a game is playing. If the game then reports a pending
 * restart, it disables the actions queue with the RestartScheduled flag. It logs the current
 * level-up reward first and completes in the same step on every path.
 */
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation;
using SelneTia.JalraTo.Mvp.Models.Android;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Game;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Game
{
    public class StopWaitingForLobbyAction : AbstractAction, ILocatorDependentAction
    {
        public StopWaitingForLobbyAction()
        {
        }

        public override int Priority => ActionsPriorities.StopWaitingForLobby;

        public IModelLocator Locator { protected get; set; }

        public override void InternalExecute()
        {
            var gdkModel = Locator.Get<IGdkModel>();
            var levelUpModel = Locator.Get<global::JalraTo.Mvp.Models.LevelUp.ICashmanLevelUpModel>();
            var actionsModel = Locator.Get<ActionsModel>();

            UnityEngine.Debug.Log("LevelUp StopWaitingForLobbyAction.Execute CurrentReward " +
                      levelUpModel.CurrentLevelUpReward);

            if (gdkModel.IsPlaying)
            {
                gdkModel.StopWaitingForLobby();
                // Read after StopWaitingForLobby, so it reflects the state after the wait ended.
                if (gdkModel.IsPendingRestart)
                {
                    actionsModel.SetDisabledFlag(ActionsQueueDisabledFlag.RestartScheduled);
                }
            }

            // Completes whether or not a game was playing.
            Complete();
        }
    }
}
