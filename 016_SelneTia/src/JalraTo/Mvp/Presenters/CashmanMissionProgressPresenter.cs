/*
 * Drives a mission progress display by deriving a display state from the missions model,
 * publishing each change through MissionProgressStateChange, and exposing progress text and a
 * progress fraction. Entering the state synchronizes the model, evaluates the state and subscribes
 * to the model's progress, unlock and collection events. Exiting cancels any pending resync, stops
 * the countdown and unsubscribes. A CashmanMissionTimer built in Awake counts down to the current
 * mission's end or a coming-soon mission's start. Its end callback marks the display inactive and
 * schedules a resync one second later, while event-driven updates go through
 * EvaluateMissionProgress, whose state table differs slightly from the full evaluation.
 */
using SelneTia.Cashman.Models.Missions;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Core.Util.Timer;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;
using SelneTia.CyleBex.Domains.Missions;
using IMission = SelneTia.CyleBex.Domains.Missions.IMission;
using SelneTia.Framework.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class CashmanMissionProgressPresenter : PresenterBehaviour,
        IEnterStateHandler, IExitStateHandler
    {
        /// <summary>
        /// Raised from the MissionProgressState setter with the new value on every assignment,
        /// including assignments that repeat the current value.
        /// </summary>
        public Action<CashmanMissionProgressState> MissionProgressStateChange;

        /// <summary>
        /// Puts the completed and total objective counts on separate lines: with 2 of 5 objectives
        /// done, MissionProgressText yields "2", "of" and "5" on three lines.
        /// </summary>
        private string _missionProgressTextFormat =
            "{0}\nof\n{1}";

        private ICountdownTimer _missionTimer; // Mission timer
        private int _currentMissionObjectivesCompleted; // Progress made in current mission
        /// <summary>
        /// Cached average progress, refreshed by BindToCurrentMission and by every model event
        /// through EvaluateMissionProgress, and reset to zero on unbind.
        /// </summary>
        private float _currentMissionAverageProgress; // Progress bar filled
        private CashmanMissionProgressState _missionProgressState = CashmanMissionProgressState.UNKNOWN;
        /// <summary>
        /// Handle of the delayed resync scheduled when the countdown ends, kept so that exiting the
        /// state or a new synchronization can cancel it before it fires.
        /// </summary>
        private IEnumerator _updateTimerCoroutine;

        /// <summary>
        /// Portrait only counts while a game is current, so with no game MissionTrigger picks the
        /// landscape trigger.
        /// </summary>
        public bool IsApplicationInPortrait => HasCurrentGame && GameModel.IsCurrentGameInPortraitMode;
        public bool HasCurrentGame => GameModel.HasCurrentGame;
        public bool HasCurrentMission => MissionsModel.HasCurrentMission;

        public BindableProperty<IMission> MissionCurrent => MissionsModel.CurrentMission;

        public string MissionProgressText
        {
            get
            {
                // With no current mission the text is empty, and the mission value is not read.
                if (!HasCurrentMission) return string.Empty;
                return string.Format(_missionProgressTextFormat, MissionCurrent.Value.CompletedObjectiveCount,
                    MissionCurrent.Value.Objectives.Count());
            }
        }

        public float MissionCurrentProgress
        {
            // Returns zero when no mission is current, so bindings get a defined value between
            // missions.
            get { return !HasCurrentMission ? 0f : MissionCurrent.Value.AverageProgressExtension(); }
        }

        public CashmanMissionProgressState MissionProgressState
        {
            get { return _missionProgressState; }
            // The evaluation methods read this property before assigning it, so the previous state
            // steers the next one.
            private set
            {
                _missionProgressState = value;
                MissionProgressStateChange.Call(_missionProgressState);
            }
        }

        private bool HasMissionComingSoon => MissionsModel.HasComingSoonMission;

        private StateMachineEvents.Triggers MissionTrigger
        {
            get
            {
                return IsApplicationInPortrait
                    ? StateMachineEvents.Triggers.MissionsPortrait
                    : StateMachineEvents.Triggers.Missions;
            }
        }

        /// <summary>
        /// Both models are resolved from the locator on every access rather than cached.
        /// </summary>
        private ICashmanMissionsModel MissionsModel => Locator.Get<ICashmanMissionsModel>();
        private ICashmanGameModel GameModel => Locator.Get<ICashmanGameModel>();

        #region Base Behaviour Methods

        private void Awake()
        {
            // The countdown is formatted with the day and hour templates of TimerDisplayFormat.
            var missionDisplayFormat = new TimerDisplayFormat(TimerDisplayFormat.TimeFormatTemplateInDays,
                TimerDisplayFormat.TimeFormatTemplateInHours);
            // The timer receives OnMissionTimerEndCallback and hands it to the coroutine scheduler
            // together with its tick loop.
            _missionTimer = new CashmanMissionTimer(MissionsModel, missionDisplayFormat, OnMissionTimerEndCallback);
        }

        public void OnEnterState()
        {
            // Synchronizes and evaluates before subscribing, so the first state comes from a fresh
            // model read rather than from an event.
            SynchronizeMissions();
            MissionsModel.MissionProgressUpdated += OnMissionProgressUpdate;
            MissionsModel.RewardsUnlocked += OnRewardsUnlocked;
            MissionsModel.RewardsCollectedSuccess += OnRewardsCollected;
        }

        public void OnExitState()
        {
            // Teardown mirrors OnEnterState: the pending resync and the countdown stop first, then
            // the cached progress is cleared and the three handlers are removed.
            DisposeMissionUpdateRoutine();
            _missionTimer.Dispose();
            UnBindFromCurrentMission();
            MissionsModel.MissionProgressUpdated -= OnMissionProgressUpdate;
            MissionsModel.RewardsUnlocked -= OnRewardsUnlocked;
            MissionsModel.RewardsCollectedSuccess -= OnRewardsCollected;
        }

        private void DisposeMissionUpdateRoutine()
        {
            // Only an existing scheduled resync is disposed; the scheduler takes the field by
            // reference.
            if (_updateTimerCoroutine != null)
            {
                SingletonBehaviour<CoroutineScheduler>.Instance.DisposeCoroutine(
                    ref _updateTimerCoroutine, CoroutineScheduler.CoroutineGroupType.AppGroup);
            }
        }

        #endregion

        #region Mission Progress Presenter

        /// <summary>
        /// Also the target of the delayed resync: any earlier pending resync is cancelled before
        /// the model is synchronized and the state is recomputed.
        /// </summary>
        public void SynchronizeMissions()
        {
            DisposeMissionUpdateRoutine();
            MissionsModel.Synchronize();
            EvaluateMissionState();
        }

        private void OnMissionTimerEndCallback()
        {
            // When the countdown finishes, the display drops to INACTIVE at once.
            // SynchronizeMissions then runs after one second to pick up whatever current or
            // coming-soon mission the model reports.
            _missionTimer.Dispose();
            UnBindFromCurrentMission();
            MissionProgressState = CashmanMissionProgressState.INACTIVE;
            _updateTimerCoroutine =
                SingletonBehaviour<CoroutineScheduler>
                    .Instance.RunCoroutine(
                        CoroutineScheduler.ExecuteAfterSeconds(1f, SynchronizeMissions),
                        CoroutineScheduler.CoroutineGroupType.AppGroup);
        }

        private void BindToCurrentMission()
        {
            if (!HasCurrentMission) return;
            _currentMissionObjectivesCompleted = MissionCurrent.Value.CompletedObjectives.Count();
            _currentMissionAverageProgress = MissionCurrent.Value.AverageProgressExtension();
        }

        private void UnBindFromCurrentMission()
        {
            // Unbinding is skipped when no mission is current, leaving the cached values as they
            // were.
            if (!HasCurrentMission) return;
            _currentMissionObjectivesCompleted = 0;
            _currentMissionAverageProgress = 0f;
        }

        private void EvaluateMissionState()
        {
            if (MissionsModel.HasCurrentMission)
            {
                EvaluateActiveMission();
            }
            else
            {
                EvaluateNotActiveMission();
            }
        }

        /// <summary>
        /// Checks run in priority order. A completed and collected mission gives COMPLETE.
        /// Uncollected rewards give PROGRESS_COLLECT if the state was ACTIVE, otherwise
        /// ACTIVE_COLLECT. Leaving either collect state with nothing left to collect gives
        /// PROGRESS_COLLECTED, and anything else gives ACTIVE. For example, a resync while ACTIVE
        /// that finds new rewards moves to PROGRESS_COLLECT, and a later evaluation finding neither
        /// completion nor uncollected rewards moves to PROGRESS_COLLECTED.
        /// </summary>
        private void EvaluateActiveMission()
        {
            BindToCurrentMission();
            // The countdown starts here for a current mission, or in EvaluateNotActiveMission for
            // a coming-soon one; with neither, no countdown runs.
            _missionTimer.StartTimer();
            if (MissionsModel.HasCurrentMissionCompletedAndCollected)
            {
                MissionProgressState = CashmanMissionProgressState.COMPLETE;
            }
            else if (MissionsModel.HasCurrentMissionUncollectedRewards)
            {
                if (MissionProgressState == CashmanMissionProgressState.ACTIVE)
                {
                    MissionProgressState = CashmanMissionProgressState.PROGRESS_COLLECT;
                }
                else
                {
                    MissionProgressState = CashmanMissionProgressState.ACTIVE_COLLECT;
                }
            }
            else if (MissionProgressState == CashmanMissionProgressState.PROGRESS_COLLECT ||
                     MissionProgressState == CashmanMissionProgressState.ACTIVE_COLLECT)
            {
                MissionProgressState = CashmanMissionProgressState.PROGRESS_COLLECTED;
            }
            else
            {
                MissionProgressState = CashmanMissionProgressState.ACTIVE;
            }
        }

        private void EvaluateNotActiveMission()
        {
            if (HasMissionComingSoon)
            {
                _missionTimer.StartTimer();
                MissionProgressState = CashmanMissionProgressState.COMMING_SOON;
            }
            else
            {
                MissionProgressState = CashmanMissionProgressState.INACTIVE;
            }
        }

        #endregion

        #region MissionsModel Event Handle

        /// <summary>
        /// All three model events take the same path, and their arguments are ignored.
        /// </summary>
        private void OnMissionProgressUpdate(IMissionProgressPush missionProgressPush)
        {
            EvaluateMissionProgress();
        }

        private void OnRewardsUnlocked(IEnumerable<IReward> rewards)
        {
            EvaluateMissionProgress();
        }

        private void OnRewardsCollected()
        {
            EvaluateMissionProgress();
        }

        /// <summary>
        /// Same priority order as EvaluateActiveMission, except that uncollected rewards always
        /// give PROGRESS_COLLECT and the fallback is PROGRESS instead of ACTIVE, so any model event
        /// moves the display out of ACTIVE.
        /// </summary>
        private void EvaluateMissionProgress()
        {
            _currentMissionAverageProgress = MissionCurrent.Value.AverageProgressExtension();
            if (MissionsModel.HasCurrentMissionCompletedAndCollected)
            {
                MissionProgressState = CashmanMissionProgressState.COMPLETE;
            }
            else if (MissionsModel.HasCurrentMissionUncollectedRewards)
            {
                MissionProgressState = CashmanMissionProgressState.PROGRESS_COLLECT;
            }
            else if (MissionProgressState == CashmanMissionProgressState.ACTIVE_COLLECT ||
                     MissionProgressState == CashmanMissionProgressState.PROGRESS_COLLECT)
            {
                MissionProgressState = CashmanMissionProgressState.PROGRESS_COLLECTED;
            }
            else
            {
                MissionProgressState = CashmanMissionProgressState.PROGRESS;
            }
        }

        #endregion

        #region Public Methods

        public void OnButtonMissionsClicked()
        {
            // The countdown is stopped before dispatching the portrait or landscape missions
            // trigger.
            _missionTimer.Dispose();
            Dispatch(MissionTrigger);
        }

        #endregion
    }
}
