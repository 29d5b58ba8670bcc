/*
 * Runs the entry point of the collectables feature: state-initialization callbacks store up to
 * three payloads, and when entering the state finishes, these payloads decide whether to restart,
 * exit, or open the album or box inventory. While the presenter lives, it installs a priority
 * filter on the shared actions queue and removes it on destroy. On destroy it also sets a disabled
 * flag on that queue, and the flag is cleared only when the feature is entered. Exiting prepares
 * the app to return to a game by disabling the UI, re-allowing out-of-space popups, withdrawing
 * download permission and resetting album state.
 */
using SelneTia.JalraTo.Actions;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.StateMachine;

namespace JalraTo.Mvp.Presenters.Collectables
{
    public class CollectablesScreenPresenter : BaseScreenPresenter, IEnterStateFinallyHandler,
                                               IInitializeStateHandler<IExitingCollectablesPayload>,
                                               IInitializeStateHandler<IRestartCollectablesPayload>,
                                               IInitializeStateHandler<IOpenCollectablesPayload>
    {
        private IExitingCollectablesPayload _exitingCollectablesPayload;
        private IRestartCollectablesPayload _restartCollectablesPayload;
        private IOpenCollectablesPayload _openCollectablesPayload;

        /// <summary>
        /// Set of action priorities handed to the actions queue as its filter for this presenter's
        /// lifetime: set in Awake and cleared in OnDestroy.
        /// </summary>
        private readonly IPriorityQueueFilter _collectablesActionFilter =
            new PriorityQueueFilter(
                ActionsPriorities.Default,
                ActionsPriorities.InGameCollectablesAction,
                ActionsPriorities.Error,
                ActionsPriorities.ReInit
                                   );

        //=========================================================================

        public CollectablesScreenPresenter()
        {
        }

        /// <summary>
        /// Resolved through the locator on each access, not cached.
        /// </summary>
        private ICashmanCollectablesModel CollectablesModel { get { return Locator.Get<ICashmanCollectablesModel>(); } }

        /// <summary>
        /// Restart and exit are signaled only by a stored payload; when neither was received,
        /// OnEnterStateFinally falls through to opening the feature.
        /// </summary>
        private bool IsRestartCollectables { get { return _restartCollectablesPayload != null; } }
        private bool IsExitCollectables { get { return _exitingCollectablesPayload != null; } }

        //=========================================================================
        protected override void CreateEnterStateActions()
        {
        }

        //=========================================================================
        public override void OnExitState()
        {
        }

        //=========================================================================
        protected override void Awake()
        {
            base.Awake();
            SetActionFilters();
        }

        //=========================================================================
        protected override void OnDestroy()
        {
            // The disabled flag is set here during teardown, and EnterCollectablesFeature is the
            // only place in this class that clears it.
            ActionsModel.SetDisabledFlag(ActionsQueueDisabledFlag.LeftPermitActionsPresenter);

            base.OnDestroy();

            // The filter is removed only after base teardown has run.
            ClearActionFilters();
        }

        //=========================================================================
        private void SetActionFilters()
        {
            ActionsModel.SetFilter(_collectablesActionFilter);
        }

        private void ClearActionFilters()
        {
            ActionsModel.ClearFilter();
        }

        //=========================================================================
        public void OnEnterStateFinally()
        {
            // Order of checks decides precedence: if both a restart and an exit payload were
            // stored, restart wins and the exit payload is ignored.
            if (IsRestartCollectables)
            {
                RestartCollectablesFeature();
            }
            else if (IsExitCollectables)
            {
                ExitCollectablesFeature();
            }
            else
            {
                EnterCollectablesFeature();
            }
        }

        private void RestartCollectablesFeature()
        {
            LogCollectablesClosed();
            // The restart trigger carries no payload, and unlike exit it skips
            // PrepareToLeaveFeature.
            Dispatch(StateMachineEvents.Triggers.RestartCollectables, null);
        }

        private void ExitCollectablesFeature()
        {
            PrepareToLeaveFeature();
            LogCollectablesClosed();
            Dispatch(StateMachineEvents.Triggers.ExitCollectables, _exitingCollectablesPayload);
        }

        private void PrepareToLeaveFeature()
        {
            ApplicationModel.DisableUI();

            // allow popups after the Feature has ended
            ErrorModel.SetAutomaticOutOfSpaceErrorDisplayingAllowed(true);

            // loading assets may no longer initiate in the game
            AssetModel.SchedulerClearFlag(AssetBundleScheduleFlags.DownloadsPermitted);

            // Auto-collected rewards are consumed and cleared before leaving, so they are not
            // carried into a later visit.
            CollectablesModel.ConsumeAndClearAutoCollectedRewards();

            // Always reset the album position when returning to a game.
            CollectablesModel.LastAlbumScrollPosition = 0;
        }

        private void EnterCollectablesFeature()
        {
            LogCollectablesOpened();

            IAction action = null;
            // Reached only when neither restart nor exit was stored, so _openCollectablesPayload
            // must have been set here; if it was never set, reading OpenLocation throws.
            if (_openCollectablesPayload.OpenLocation == CollectablesViewLocation.Album)
                action = CreateOpenAlbumScreenAction();
            else
                action = CreateOpenInventoryAction();

            // The navigation action is queued first; only then is the queue's disabled flag
            // cleared and the UI enabled.
            ActionsModel.AddAction(action);

            ActionsModel.ClearDisabledFlag(ActionsQueueDisabledFlag.LeftPermitActionsPresenter);
            ApplicationModel.EnableUI();
        }

        private IAction CreateOpenAlbumScreenAction()
        {
            return new NavigateToStateAction(StateMachineEvents.Triggers.ToCollectablesAlbum,
                                             ActionsPriorities.InGameCollectablesAction,
                                             _openCollectablesPayload);
        }

        private IAction CreateOpenInventoryAction()
        {
            // Unlike the album route, which forwards the whole open payload, the inventory route
            // forwards only its Album value.
            return new NavigateToStateAction(StateMachineEvents.Triggers.ToCollectablesBoxInventory,
                                             ActionsPriorities.InGameCollectablesAction,
                                             _openCollectablesPayload.Album);
        }


        //=========================================================================
        public void OnInitializeState(IExitingCollectablesPayload payload)
        {
            _exitingCollectablesPayload = payload;
        }

        public void OnInitializeState(IRestartCollectablesPayload payload)
        {
            _restartCollectablesPayload = payload;
        }

        public void OnInitializeState(IOpenCollectablesPayload payload)
        {
            _openCollectablesPayload = payload;
        }

        //=========================================================================
        private void LogCollectablesOpened()
        {
            // Both log calls read CurrentAlbum.Value, so the model must hold a current album when
            // the feature is opened or closed.
            AnalyticsModel.LogCollectablesViewOpened(CollectablesModel.Season, CollectablesModel.CurrentAlbum.Value);
        }

        private void LogCollectablesClosed()
        {
            AnalyticsModel.LogCollectablesViewClosed(CollectablesModel.Season, CollectablesModel.CurrentAlbum.Value);
        }
    }
}
