/*
 * Counts down to a mission boundary and publishes the formatted remaining time through
 * DisplayTimer. StartTimer picks the current mission's time until end or, failing that, the
 * coming-soon mission's time until start. It then runs a once-per-second coroutine in the
 * scheduler's app group, passing along the end callback given to the constructor. The loop stops
 * after it first sees zero or less, and Dispose cancels the coroutine and rearms the loop flag for
 * the next start.
 */
using SelneTia.Cashman.Models.Missions;
using SelneTia.JalraTo.Core.Util.Timer;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.Domains.Missions;
using SelneTia.Framework.Utilities;
using System;
using System.Collections;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class CashmanMissionTimer : ICountdownTimer
    {
        private readonly ICashmanMissionsModel _missionsModel;
        private readonly TimerDisplayFormat _missionTimerFormat;
        private readonly Action _onMissionTimerEndCallback;
        private readonly MutableBindableProperty<string> _missionTimer = new MutableBindableProperty<string>();
        /// <summary>
        /// The int cast truncates the remaining seconds, so 90.7 seconds reads as 90 and anything
        /// under one second reads as 0, which ends the countdown.
        /// </summary>
        private readonly Func<ILifecycle, int> _missionTimerUntilEnd = (missionLifeCycle) =>
            (int) missionLifeCycle.UntilEnd.TotalSeconds;

        private readonly Func<ILifecycle, int> _missionTimerUntilStart = (missionLifeCycle) =>
            (int) missionLifeCycle.UntilStart.TotalSeconds;

        /// <summary>
        /// Loop flag for UpdateTimer: cleared when the countdown reaches zero, and set again by the
        /// constructor and by Dispose.
        /// </summary>
        bool _shouldTickTimer;
        private IEnumerator _updateTimerCoroutine;

        /// <summary>
        /// Both are chosen together by SelectMissionLifecycle and read on every tick, so each tick
        /// uses the lifecycle captured at start.
        /// </summary>
        private Func<ILifecycle, int> _missionSelectedTimer;
        private ILifecycle _missionSelectedLifecycle;

        public CashmanMissionTimer(ICashmanMissionsModel missionsModel, TimerDisplayFormat missionTimerFormat,
            Action onMissionTimerEndCallback)
        {
            // Each argument is checked for null and rejected with an ArgumentException naming that
            // parameter.
            if (ReferenceEquals(null, missionsModel))
                throw new ArgumentException(
                    "CashmanMissionTimer - Argument gameModel cannot be null", "missionsModel");
            if (ReferenceEquals(null, missionTimerFormat))
                throw new ArgumentException(
                    "CashmanMissionTimer - Argument gameModel cannot be null", "missionTimerFormat");
            if (ReferenceEquals(null, onMissionTimerEndCallback))
                throw new ArgumentException(
                    "CashmanMissionTimer - Argument gameModel cannot be null", "onMissionTimerEndCallback");

            _missionsModel = missionsModel;
            _missionTimerFormat = missionTimerFormat;
            _onMissionTimerEndCallback = onMissionTimerEndCallback;
            _shouldTickTimer = true;
        }

        public ITimerDisplayFormat TimerDisplayFormat => _missionTimerFormat;
        public BindableProperty<string> DisplayTimer => _missionTimer;

        private BindableProperty<IMission> MissionCurrent => _missionsModel.CurrentMission;
        private BindableProperty<IMission> MissionComingSoon => _missionsModel.ComingSoonMission;

        private bool HasMissionCurrent => _missionsModel.HasCurrentMission;
        private bool HasMissionCommingSoon => _missionsModel.HasComingSoonMission;

        public void StartTimer()
        {
            // With neither a current nor a coming-soon mission, nothing is scheduled and the
            // display keeps its last value.
            if (SelectMissionLifecycle())
            {
                _updateTimerCoroutine = SingletonBehaviour<CoroutineScheduler>
                    .Instance.RunCoroutine(UpdateTimer(),
                        CoroutineScheduler.CoroutineGroupType.AppGroup, null,
                        _onMissionTimerEndCallback);
            }
        }

        private bool SelectMissionLifecycle()
        {
            bool successSettingMissionLifecycle = false;
            // A current mission takes precedence over a coming-soon one.
            if (HasMissionCurrent)
            {
                _missionSelectedLifecycle = MissionCurrent.Value.Lifecycle;
                _missionSelectedTimer = _missionTimerUntilEnd;
                successSettingMissionLifecycle = true;
            }
            else if (HasMissionCommingSoon)
            {
                _missionSelectedLifecycle = MissionComingSoon.Value.Lifecycle;
                _missionSelectedTimer = _missionTimerUntilStart;
                successSettingMissionLifecycle = true;
            }
            return successSettingMissionLifecycle;
        }

        private IEnumerator UpdateTimer()
        {
            do
            {
                // The remaining time is recomputed from the lifecycle on each tick rather than
                // decremented, so late ticks do not drift.
                int countDown = _missionSelectedTimer(_missionSelectedLifecycle);
                // A zero or negative count is shown as 0 and clears the flag, so the loop exits
                // after this tick's one-second wait.
                if (countDown <= 0)
                {
                    _shouldTickTimer = false;
                    _missionTimer.Value = _missionTimerFormat.FormatTimeAsCountdown(0);
                }
                else
                {
                    _missionTimer.Value = _missionTimerFormat.FormatTimeAsCountdown(countDown);

                }
                yield return new WaitForSeconds(1f);
            } while (_shouldTickTimer);
        }

        public void Dispose()
        {
            // Resetting the flag lets a later StartTimer run the loop again after a countdown has
            // reached zero.
            _shouldTickTimer = true;
            SingletonBehaviour<CoroutineScheduler>.Instance.DisposeCoroutine(ref _updateTimerCoroutine,
                CoroutineScheduler.CoroutineGroupType.AppGroup);
        }
    }
}
