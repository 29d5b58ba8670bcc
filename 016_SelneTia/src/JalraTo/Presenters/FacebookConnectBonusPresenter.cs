/*
 * Runs the connect-bonus dialog. Entering the state logs the popup and sets the application's
 * connect-flow flag, and a successful collection clears that flag. Closing returns to the current
 * game or, when there is none, refreshes the lobby showcases and goes to the lobby. The only
 * reward listed is the model's connect bonus amount.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Carousel;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Views.Rewards;
using SelneTia.JalraTo.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.SerializedObject;
using SelneTia.Framework.StateMachine;
using UnityEngine;

namespace SelneTia.JalraTo.Presenters
{
    public class FacebookConnectBonusPresenter : BonusPresenter, IEnterStateHandler
    {
        public void OnEnterState()
        {
            AnalyticsModel.LogFacebookConnectPopupShown();
            
            // Here the application will lauch something (webview/browser) and take the player out of the game. Set a flag to know if the player resumed the 
            // application to go back to gameplay.
            ApplicationFlowModel.SetFacebookFlowState(true);
        }

        public override void CollectBonus()
        {
            BonusModel.CollectFacebookConnectBonus
                .Then(Lambda<IBonusesCollectedData>(OnBonusCollected))
                .Fail(Lambda<Exception>(error =>
                {
                    // On failure the flow flag stays set, and an InvalidBonus error is raised
                    // whose callback restarts the application.
                    ThrowError(Error.InvalidBonus.WithCallBack(ApplicationModel.RestartApplication));
                }));
        }

        protected override void OnBonusCollected(IBonusesCollectedData data)
        {
            // The base raises OnCollectCallComplete before the flag is cleared, so listeners still
            // see the flag set.
            base.OnBonusCollected(data);

            ApplicationFlowModel.SetFacebookFlowState(false);
        }

        public override List<Reward> GetRewards()
        {
            return new List<Reward>
            {
                new Reward(BonusModel.FacebookConnectBonusAmount)
            };
        }

        protected override void NextState()
        {
            if (GameModel.HasCurrentGame)
            {
                Dispatch(StateMachineEvents.Triggers.ToGame, null);
            }
            else
            {
                RefreshGameShowCase();
                Dispatch(StateMachineEvents.Triggers.ToLobby, null);
            }
        }

        private void RefreshGameShowCase()
        {
            // Nothing is refreshed when no object carries the carousel tag.
            var showCaseCanvas = GameObject.FindGameObjectWithTag(AssetUtility.TagSettings.GetTagByName(TagSettings.Tag.Carousel));

            if (showCaseCanvas != null)
            {
                var cashManShowCaseBehaviour =
                    showCaseCanvas.GetComponentsInChildren<CashManShowCaseBehaviour>();

                foreach (var behaviour in cashManShowCaseBehaviour)
                {
                    // Only showcases whose own GameObject is active are updated, and each
                    // ForceUpdate runs as a coroutine in the lobby group.
                    if (behaviour.gameObject.activeSelf)
                    {
                        CoroutineScheduler.Instance.RunCoroutine(behaviour.ForceUpdate(),
                            CoroutineScheduler.CoroutineGroupType.LobbyGroup);
                    }
                }
            }
        }
    }
}
