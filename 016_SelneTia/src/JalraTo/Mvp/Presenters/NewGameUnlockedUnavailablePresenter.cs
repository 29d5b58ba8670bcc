/*
 * Backs a screen for a newly unlocked game whose content may not yet be on the device. The game
 * arrives through OnInitializeState. Entering the state permits asset bundle downloads and enables
 * the UI; exiting withdraws that permission and disables the UI again only if it was disabled on
 * entry. StartPollingForGameBundlesDownloaded checks every two seconds until the game's bundles
 * are downloaded, then sets IsAssetDownloadingComplete. Continue queues navigation to the game
 * only outside a slot with downloads complete, and both Continue and Close then return to the
 * running game or to the lobby.
 */
using System.Collections;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Utilities;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class NewGameUnlockedUnavailablePresenter : PresenterBehaviour,
        StateMachine.IEnterStateHandler, StateMachine.IExitStateHandler, StateMachine.IInitializeStateHandler<IGameConfiguration>
    {
        private const float PollingIntervalSeconds = 2f;

        private string[] _bundlesToPoll;
        /// <summary>
        /// Set while polling runs and cleared when polling completes, so OnDestroy only stops an
        /// unfinished poll.
        /// </summary>
        private IEnumerator _pollingEnumerator;
        private readonly MutableBindableProperty<IGameConfiguration> _game = new MutableBindableProperty<IGameConfiguration>(null);

        private readonly MutableBindableProperty<bool> _isAssetDownloadingComplete = new MutableBindableProperty<bool>(false);

        public BindableProperty<IGameConfiguration> Game
        {
            get { return _game; }
        }

        public BindableProperty<bool> IsAssetDownloadingComplete
        {
            get { return _isAssetDownloadingComplete; }
        }

        /// <summary>
        /// True when a game is current, which decides whether Close goes back to the game or to the
        /// lobby.
        /// </summary>
        public bool IsInSlot
        {
            get { return GameModel.HasCurrentGame; }
        }

        private bool _wasUiPreviouslyEnabled;

        private ICashmanGameModel GameModel
        {
            get { return Locator.Get<ICashmanGameModel>(); }
        }

        private ActionsModel ActionsModel
        {
            get { return Locator.Get<ActionsModel>(); }
        }

        private global::JalraTo.Mvp.Models.LevelUp.ICashmanLevelUpModel LevelUpModel
        {
            get { return Locator.Get<global::JalraTo.Mvp.Models.LevelUp.ICashmanLevelUpModel>(); }
        }

        public void OnEnterState()
        {
            AssetModel.SchedulerSetFlag(AssetBundleScheduleFlags.DownloadsPermitted);

            // The UI state is captured before enabling the UI, so OnExitState can restore it.
            _wasUiPreviouslyEnabled = ApplicationModel.UIEnabled.Value;
            ApplicationModel.EnableUI();
        }

        public void OnExitState()
        {
            AssetModel.SchedulerClearFlag(AssetBundleScheduleFlags.DownloadsPermitted);

            ApplicationFlowModel.StartingLobbyAnalyticsTranstion();

            if (!_wasUiPreviouslyEnabled)
            {
                ApplicationModel.DisableUI();
            }
        }

        public void OnInitializeState(IGameConfiguration unlockedGame)
        {
            _game.Value = unlockedGame;
        }

        public void Continue()
        {
            // Navigation is queued only from outside a slot once the bundles are present;
            // otherwise Continue behaves exactly like Close.
            if (!IsInSlot  && IsAssetDownloadingComplete.Value)
            {
                ActionsModel.AddAction(new NavigateToGameActions(Game.Value, 0));
            }

            Close();
        }

        public void Close()
        {
            if (IsInSlot)
            {
                // A pending level-up reward is collected before returning to the game.
                if (LevelUpModel.CurrentLevelUpReward != null)
                {
                    LevelUpModel.Collect();
                }
                Dispatch(StateMachineEvents.Triggers.BackToGame);
            }
            else
            {
                GoBackToLobby();
            }
        }

        private void GoBackToLobby()
        {
            var lobbyModel = Locator.Get<ICashmanGameModel>();
            Dispatch(StateMachineEvents.Triggers.BackToLobby,
                (lobbyModel.HasCurrentGame) ? lobbyModel.CurrentGame.Game : null);
        }

        private void OnDestroy()
        {
            // The poll is stopped in the lobby group where it was started.
            if (_pollingEnumerator != null)
            {
                SingletonBehaviour<CoroutineScheduler>.Instance.StopCoroutine(_pollingEnumerator,
                    CoroutineScheduler.CoroutineGroupType.LobbyGroup);
            }
        }

        public void StartPollingForGameBundlesDownloaded()
        {
            _pollingEnumerator = SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(PollForGameBundlesDownloaded(),
                CoroutineScheduler.CoroutineGroupType.LobbyGroup);
        }

        private IEnumerator PollForGameBundlesDownloaded()
        {
            // The condition is checked before the first wait, so bundles already downloaded
            // complete the poll at once.
            while (!AssetModel.AreGameBundlesDownloaded(Game.Value))
            {
                yield return new WaitForSeconds(PollingIntervalSeconds);
            }

            _isAssetDownloadingComplete.Value = true;
            _pollingEnumerator = null;

            yield return 0;
        }
    }
}
