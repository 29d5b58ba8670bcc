/*
 * Combines a collection of missions with a Lifecycle whose start and end times are read from the
 * current quest data, so each Update makes the lifecycle use the new times. Update replaces the
 * data, updates the missions, reschedules the lifecycle's timed refreshes, recomputes progress,
 * and then refreshes the state from the data's status, raising Updated last. Completion is
 * reported by relaying the lifecycle's Completed event with the missions' rewards. Mission-related
 * events are forwarded to the MissionCollection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Missions.Impl {
    internal class Quest : IMutableQuest {
        private DataContracts.Missions.IQuest _quest;
        private readonly MissionCollection _missions;
        private readonly IMutableLifecycle _lifecycle;

        public IEnumerator<IMission> GetEnumerator() {
            return _missions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public ILifecycle Lifecycle => _lifecycle;

        public event Action Updated;
        public event Action<IEnumerable<IReward>> Completed;

        public event Action<IEnumerable<IReward>> MissionCompleted {
            add { _missions.MissionCompleted += value; }
            remove { _missions.MissionCompleted -= value; }
        }

        public event Action<IEnumerable<IMission>> MissionsRemoved {
            add { _missions.MissionsRemoved += value; }
            remove { _missions.MissionsRemoved -= value; }
        }

        public event Action<IEnumerable<IMission>> MissionsAdded {
            add { _missions.MissionsAdded += value; }
            remove { _missions.MissionsAdded -= value; }
        }

        /// <summary>
        /// These are read through the lifecycle callbacks, so they always reflect the latest
        /// _quest.
        /// </summary>
        private DateTime StartTime => _quest.StartTime;
        private DateTime EndTime => _quest.EndTime;

        public IEnumerable<IMission> CompletedMissions => this.Where(m => m.Lifecycle.IsCompleted);

        public IEnumerable<IObjective> CompletedObjectives => this.SelectMany(m => m.CompletedObjectives);

        public float PercentComplete { get; private set; }

        public float AccumulatedProgress { get; private set; }

        public float AverageProgress { get; private set; }

        public IEnumerable<IReward> Rewards => this.SelectMany(m => m.Rewards);
        public IEnumerable<IReward> AllRewards => this.SelectMany(m => m.AllRewards);

        public string Name => _quest.Name;

        public string Description => _quest.Description;

        public IEnumerable<IMission> GetCurrentMissionsForGame(IGameConfiguration game) {
            return _missions.GetCurrentMissionsForGame(game);
        }

        public IEnumerable<IObjective> GetObjectivesForGame(IGameConfiguration game) {
            return _missions.GetObjectivesForGame(game);
        }

        public Quest(ITime time, IDeferredCallFactory deferredCallFactory) {
            if (time == null)
                throw new ArgumentNullException(nameof(time));
            if (deferredCallFactory == null)
                throw new ArgumentNullException(nameof(deferredCallFactory));

            // Each Mission the collection creates shares this quest's time source and deferred
            // call factory.
            _missions = new MissionCollection(() => new Mission(time, deferredCallFactory));
            _lifecycle = new Lifecycle(
                time,
                deferredCallFactory,
                () => StartTime,
                () => EndTime);

            // This handler is removed again in Dispose.
            _lifecycle.Completed += LifecycleOnCompleted;
        }
        /// <summary>
        /// Runs whenever the lifecycle's state becomes Completed and carries the rewards of all
        /// missions at that moment.
        /// </summary>
        private void LifecycleOnCompleted() {
            Completed?.Invoke(Rewards);
        }
        public void Update(SelneTia.CyleBex.DataContracts.Missions.IQuest data) {
            // Null data and the same data instance are ignored, so re-sending one object triggers
            // no recalculation and no events.
            if (data == null || _quest == data) return;
            _quest = data;

            // Missions are updated before progress is computed, so the figures below use the new
            // set.
            if (data.Missions != null) _missions.Update(data.Missions, this);

            // Aborting before rescheduling leaves only the calls for the new start and end times.
            _lifecycle.TeardownStateEvents();
            _lifecycle.ScheduleStateChangeEvents();

            CalculateProgress();

            // When the converted status is null or Unknown, RefreshState falls back to the
            // time-based state.
            _lifecycle.RefreshState(StateFactory.CreateFrom(data.Status));

            Updated?.Invoke();
        }

        /// <summary>
        /// All three figures are averages over the mission count: for example, 1 completed mission
        /// out of 4 gives PercentComplete 0.25. The count is held as a float so the division is not
        /// integer division.
        /// </summary>
        private void CalculateProgress() {
            float count = this.Count();

            PercentComplete = CompletedMissions.Count() / count;
            AccumulatedProgress = this.Sum(o => o.AccumulatedProgress) / count;
            AverageProgress = this.Sum(o => o.AverageProgress) / count;
        }

        public void Update(IGamesConfiguration gamesConfiguration) {
            _missions.Update(gamesConfiguration);
        }

        public string InstanceId => _quest.InstanceId;

        public event Action<IEnumerable<IObjective>> ObjectivesAdded {
            add { _missions.ObjectivesAdded += value; }
            remove { _missions.ObjectivesAdded -= value; }
        }

        public event Action<IEnumerable<IObjective>> ObjectivesRemoved {
            add { _missions.ObjectivesRemoved += value; }
            remove { _missions.ObjectivesRemoved -= value; }
        }

        /// <summary>
        /// True when any mission reports being assigned to the given game.
        /// </summary>
        public bool IsAssignedToGame(IGameConfiguration game) => this.Any(m => m.IsAssignedToGame(game));

        /// <summary>
        /// The relay handler is detached first. Disposing the lifecycle then aborts its scheduled
        /// refreshes before the missions are disposed.
        /// </summary>
        public void Dispose() {
            _lifecycle.Completed -= LifecycleOnCompleted;

            _lifecycle.Dispose();
            _missions.Dispose();
        }
    }
}
