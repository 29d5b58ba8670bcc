/*
 * Routes into and out of the collectables feature. Each OnInitializeState overload records a
 * forwarding payload and a trigger, and OnEnterStateFinally dispatches them. On exit, the
 * destination is chosen in this order: a pending restart, a loaded game scene, a loaded lobby, a
 * remembered game payload, and otherwise the lobby preloader. On entry, the current game is
 * remembered when the game scene is loaded, so a later exit can reload it. A pending restart on
 * exit is handled first and can replace the normal transition.
 */
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Models.User;
using SelneTia.JalraTo.StateMachine;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables.Navigation
{
    public class CollectablesGatePresenter : PresenterBehaviour,
        IInitializeStateHandler<CollectablesViewLocation>,
        IInitializeStateHandler<IOpenBoxPayload>,
        IInitializeStateHandler<IExitingCollectablesPayload>,
        IEnterStateFinallyHandler
    {
        private const StateMachineEvents.Triggers EnterCollectablesFeatureTrigger = StateMachineEvents.Triggers.ToCollectables;
        private const StateMachineEvents.Triggers OpenBoxTrigger = StateMachineEvents.Triggers.ToCollectablesOpenBox;
        private const StateMachineEvents.Triggers ReturnToActiveGameTrigger = StateMachineEvents.Triggers.BackToGame;
        private const StateMachineEvents.Triggers ReturnToLoadedLobbyTrigger = StateMachineEvents.Triggers.BackToLobby;
        private const StateMachineEvents.Triggers ReturnToLobbyPreloaderTrigger = StateMachineEvents.Triggers.To3DLobbyLoader;

        private StateMachineEvents.Triggers ReloadGameTrigger
        {
            get
            {
                // Reads CurrentGamePayload without a null check, so it is used only when
                // ShouldReloadGame is true. 3D games go to the 3D loader; other games reload from
                // collectables.
                StateMachineEvents.Triggers reloadGameTrigger = CollectablesModel.CurrentGamePayload.GameTile.Game.DisplayMode == GameDisplayMode.ThreeD
                    ? StateMachineEvents.Triggers.To3DGameLoader
                    : StateMachineEvents.Triggers.ReloadGameFromCollectables;

                return reloadGameTrigger;
            }
        }

        /// <summary>
        /// Set by the initialize handlers, and overridden for entry in PrepareToTriggerTransition.
        /// </summary>
        private StateMachineEvents.Triggers _triggerToDispatch;

        /// <summary>
        /// Its runtime type decides the flow: CollectablesViewLocation means entering and
        /// IExitingCollectablesPayload means exiting. It is cleared before each dispatch.
        /// </summary>
        private object _forwardingPayload;

        private bool IsEnteringCollectablesFeature { get { return _forwardingPayload is CollectablesViewLocation; } }

        private bool IsExitingCollectables
        {
            get { return _forwardingPayload is IExitingCollectablesPayload; }
        }

        private ICashmanGameModel GameModel { get { return Locator.Get<ICashmanGameModel>(); } }

        /// <summary>
        /// Checks whether the game scene is loaded rather than reading game state. IsInLobby does
        /// the same for the lobby scene.
        /// </summary>
        private bool IsInGame
        {
            get { return AssetModel.IsLevelLoaded("game/GameScene"); }
        }

        private bool IsInLobby
        {
            get { return AssetModel.IsLevelLoaded("lobby3d/lobby3d"); }
        }

        private ICurrentGamePayload CreateCurrentGamePayload()
        {
            return new CurrentGamePayload(
                GameModel.CurrentGame,
                GameModel.CurrentCoinDenomination
            );
        }

        private ICashmanCollectablesModel CollectablesModel
        {
            get { return Locator.Get<ICashmanCollectablesModel>(); }
        }

        public void OnInitializeState(CollectablesViewLocation payload)
        {
            _forwardingPayload = payload;
            _triggerToDispatch = EnterCollectablesFeatureTrigger;
        }

        public void OnInitializeState(IOpenBoxPayload payload)
        {
            _forwardingPayload = payload;
            _triggerToDispatch = OpenBoxTrigger;
        }

        public void OnInitializeState(IExitingCollectablesPayload payload)
        {
            _forwardingPayload = payload;
            
            ConfigureExit();
        }

        private void ConfigureExit()
        {
            // A pending restart takes precedence over being in a game or lobby, so the restart
            // goes through the lobby preloader.
            if (ApplicationModel.IsAwaitingRestart)
            {
                _triggerToDispatch = ReturnToLobbyPreloaderTrigger;
            }
            else if (IsInGame)
            {
                _triggerToDispatch = ReturnToActiveGameTrigger;
            }
            else if (IsInLobby)
            {
                _triggerToDispatch = ReturnToLoadedLobbyTrigger;
            }
            else if (ShouldReloadGame)
            {
                // Replaces the exit payload with the remembered game and denomination so the
                // loader receives what it needs to reload.
                _forwardingPayload = CollectablesModel.CurrentGamePayload;
                _triggerToDispatch = ReloadGameTrigger;
            }
            else
            {
                _triggerToDispatch = ReturnToLobbyPreloaderTrigger;
            }
        }
        
        private bool ShouldReloadGame { get { return CollectablesModel.CurrentGamePayload != null; } }

        private void PrepareToTriggerTransition()
        {
            // A null payload falls back to entering at the album, so an unset gate still
            // dispatches somewhere.
            if (_forwardingPayload == null)
            {
                Log.Warn(this, "CollectablesGatePresenter payload is null, defaulting to enter feature");
                _forwardingPayload = CollectablesViewLocation.Album;
            }

            if (IsEnteringCollectablesFeature)
            {
                // The trigger is set again here because the null fallback above never went through
                // an initialize handler.
                _triggerToDispatch = EnterCollectablesFeatureTrigger;

                if (IsInGame)
                {
                    CollectablesModel.SetCurrentGamePayload(CreateCurrentGamePayload());
                }
                else
                {
                    CollectablesModel.ClearCurrentGamePayload();
                }
            }
        }

        public void OnEnterStateFinally()
        {
            // When a restart is consumed, the normal transition is skipped entirely.
            if (!ConsumeAnyScheduledRestart())
            {
                PrepareToTriggerTransition();
                TriggerTransitionToDestination();
            }
        }

        private bool ConsumeAnyScheduledRestart()
        {
            // Acts only on exits. A pending restart is cancelled first. If a scene is loaded, a
            // dialog is shown and its callback re-enables restart; the early return skips the
            // EnableRestart(false) call below. Otherwise the app goes straight to the lobby
            // loader. In every other exit path, restart is disabled.
            var consumingRestart = false;

            if (IsExitingCollectables)
            {
                if (ApplicationModel.IsAwaitingRestart)
                {
                    ApplicationModel.CancelScheduledRestart();

                    if (IsInLobby || IsInGame)
                    {
                        ShowRestartDialog();
                        return true;
                    }

                    RestartImmediate();
                    consumingRestart = true;
                }

                ApplicationModel.EnableRestart(false);
            }

            return consumingRestart;
        }

        private void RestartImmediate()
        {
            Dispatch(StateMachineEvents.Triggers.To3DLobbyLoader, _forwardingPayload);
        }

        private void ShowRestartDialog()
        {
            ThrowError(Error.ApplicationRestart, () => ApplicationModel.EnableRestart(true));
        }

        private void TriggerTransitionToDestination()
        {
            // The payload is captured before ResetGate clears the field, so the dispatch still
            // receives it.
            object payload = _forwardingPayload;

            ResetGate();

            Dispatch(_triggerToDispatch, payload);
        }

        private void ResetGate()
        {
            _forwardingPayload = null;
        }
    }
}
