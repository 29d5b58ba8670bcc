/*
 * Keeps one mission's live state from server data. Update(data) stores the contract and reconciles
 * objectives by InstanceId. It then feeds milestone and reward data into the milestone and reward
 * collections, computes progress once, and reschedules and refreshes the lifecycle. Each
 * objective's Updated event calls Recalculate, which is skipped while an Update runs, so a batch
 * yields one calculation and one Updated event. Start and end times come from the parent quest's
 * lifecycle when it is an IMutableLifecycle, otherwise from the mission data. Lifecycle completion
 * and reached milestones both queue their rewards as pending in the reward collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;

namespace SelneTia.CyleBex.Domains.Missions.Impl
{
    internal class Mission : IMutableMission
    {
        /// <summary>
        /// Holds the data from the last Update and is null before the first one. Name, DisplayType,
        /// ProgressionType and the time getters read it without a null check, so they need a prior
        /// Update.
        /// </summary>
        private DataContracts.Missions.IMission _mission;
        private readonly IMutableLifecycle _lifecycle;
        /// <summary>
        /// Keyed by the objectives' InstanceId from the data. Only UpdateObjectives adds or removes
        /// entries, and each entry stays subscribed to Recalculate while present.
        /// </summary>
        private readonly IDictionary<string, IMutableObjective> _objectives = new Dictionary<string, IMutableObjective>();

        public Mission(ITime time, IDeferredCallFactory deferredCallFactory)
        {
            if (time == null)
                throw new ArgumentNullException("time");
            if (deferredCallFactory == null)
                throw new ArgumentNullException("deferredCallFactory");

            // The lifecycle gets getters rather than values, so it reads StartTime and EndTime
            // when it needs them and sees a parent quest set later.
            _lifecycle = new Lifecycle(time, deferredCallFactory, () => StartTime, () => EndTime);
            _lifecycle.Completed += LifecycleOnCompleted;

            // The subscription goes through the MilestoneReached accessor to _milestones, which
            // already exists because field initializers run before the constructor body. A null
            // milestone passes null to AddPending.
            MilestoneReached += objectiveCountReward => _rewardsCollection.AddPending(objectiveCountReward?.Rewards);
        }

        private void LifecycleOnCompleted()
        {
            // The mission's own Rewards are queued as pending before Completed is raised, so the
            // reward collection is updated before any handler runs.
            _rewardsCollection.AddPending(Rewards);
            Completed?.Invoke(Rewards);
        }

        /// <summary>
        /// Ids in the data are strings and int.Parse runs on enumeration, so a non-numeric id
        /// throws FormatException at that point. A missing mission or id list gives an empty
        /// sequence.
        /// </summary>
        public IEnumerable<int> GameIds => _mission?.GameIds?.Select(int.Parse) ?? Enumerable.Empty<int>();
        public event Action<IEnumerable<IObjective>> ObjectivesAdded;
        public event Action<IEnumerable<IObjective>> ObjectivesRemoved;

        public ILifecycle Lifecycle => _lifecycle;

        public event Action Updated;
        public event Action<IEnumerable<IReward>> Completed;
        
        public IQuest ParentQuest { get; private set; }
        /// <summary>
        /// Re-evaluated from the current dictionary contents on each read.
        /// </summary>
        public IEnumerable<IObjective> CompletedObjectives => _objectives.Values.Where(o => o.IsCompleted).Cast<IObjective>();
        public int CompletedObjectiveCount { get; private set; }
        public float PercentComplete { get; private set; }
        public float AccumulatedProgress { get; private set; }
        public float AverageProgress { get; private set; }

        public string DisplayType => _mission.DisplayType;

        public ProgressionType ProgressionType => ProgressionTypeFactory.CreateFrom(_mission.ProgressionType);

        public string Name => _mission.Name;

        /// <summary>
        /// With a parent quest whose lifecycle is an IMutableLifecycle, the quest's StartTime wins
        /// over the mission's own. With no parent, or a lifecycle of another type, the ?. chain
        /// yields null and _mission.StartTime is used; EndTime below works the same way.
        /// </summary>
        private DateTime StartTime => (ParentQuest?.Lifecycle as IMutableLifecycle)?.StartTime ?? _mission.StartTime;

        private DateTime EndTime => (ParentQuest?.Lifecycle as IMutableLifecycle)?.EndTime ?? _mission.EndTime;

        public IEnumerable<IReward> Rewards => _mission?.Rewards;
        /// <summary>
        /// Combines objective, mission and milestone rewards; a null Rewards is replaced by an
        /// empty sequence, since Concat needs a non-null sequence.
        /// </summary>
        public IEnumerable<IReward> AllRewards =>
            _objectives.Values.SelectMany(o => o.Rewards).Concat(Rewards ?? Enumerable.Empty<IReward>()).Concat(_milestones.Rewards);

        public bool IsAssignedToGame(IGameConfiguration game)
        {
            // Compares game.GameId against the parsed ids, so a null game throws.
            return GameIds.Contains(game.GameId);
        }

        public IEnumerable<IObjectiveCountReward> Milestones => _milestones;
        public int ReachedMilestones => _milestones.ReachedMilestones;
        public int MilestonesCount => _milestones.Count;
        public float MilestonesProgress => _milestones.MilestoneProgress;

        /// <summary>
        /// Subscriptions are forwarded to and stored on _milestones, not on the mission.
        /// </summary>
        public event Action<IObjectiveCountReward> MilestoneReached
        {
            add { _milestones.MilestoneReached += value; }
            remove { _milestones.MilestoneReached -= value; }
        }

        /// <summary>
        /// Values are averaged over all objectives: with 4 objectives and 3 completed,
        /// PercentComplete = 3f / 4 = 0.75. The two progress values are the mean of the
        /// per-objective values, and the completed count is then passed on to the milestones.
        /// </summary>
        private void CalculateProgress()
        {
            CompletedObjectiveCount = CompletedObjectives.Count();
            PercentComplete = (float)CompletedObjectiveCount / _objectives.Values.Count;
            AccumulatedProgress = _objectives.Values.Sum(o => o.AccumulatedProgress) / _objectives.Values.Count;
            AverageProgress = _objectives.Values.Sum(o => o.AverageProgress) / _objectives.Values.Count;

            _milestones.UpdateObjectiveCompletedCount(CompletedObjectiveCount);
        }

        /// <summary>
        /// True only during Update(data), so objective events raised while objectives are
        /// reconciled do not each recalculate and raise Updated.
        /// </summary>
        private bool _updateInProgress;
        private void Recalculate()
        {
            if (_updateInProgress)
                return;

            CalculateProgress();

            Updated?.Invoke();
        }

        public void Update(DataContracts.Missions.IMission data)
        {
            if (data == null)
                return;

            // Stored first because UpdateObjectives and Rewards below both read _mission.
            _mission = data;

            _updateInProgress = true;
            Update(data.ObjectiveCountRewards);
            UpdateObjectives(_mission.Objectives);

            // Milestone entries with null Rewards are skipped, and a null list gives no milestone
            // rewards. The result plus the mission's own Rewards become the reward templates.
            var validMilestoneRewards = data.ObjectiveCountRewards?.Where(o => o.Rewards != null)
                .SelectMany(o => o.Rewards) ?? Enumerable.Empty<IReward>();
            var missionRewards = validMilestoneRewards.Concat(Rewards ?? Enumerable.Empty<IReward>());
            Update(missionRewards);

            // Progress is computed once for the whole batch, since Recalculate was suppressed. The
            // flag is cleared afterwards so later objective changes recalculate again.
            CalculateProgress();
            _updateInProgress = false;

            // Scheduled state events are torn down before new ones are scheduled, since the new
            // data or parent may change the start and end times.
            _lifecycle.TeardownStateEvents();
            _lifecycle.ScheduleStateChangeEvents();

            // A known status from the data wins. Otherwise 3 of 3 objectives done gives Completed,
            // while 0 of 0 does not count as complete and falls through to RefreshState() with no
            // state.
            var state = StateFactory.CreateFrom(data.Status);
            if (state != State.Unknown)
            {
                _lifecycle.RefreshState(state);
            }
            else if (CompletedObjectiveCount == _objectives.Values.Count && CompletedObjectiveCount > 0)
            {
                _lifecycle.RefreshState(State.Completed);
            }
            else
            {
                _lifecycle.RefreshState();
            }

            Updated?.Invoke();
        }

        /// <summary>
        /// Reachable only through IMutableMission. It only sets the parent used by the time getters
        /// and does not reschedule the lifecycle.
        /// </summary>
        void IMutableMission.Update(IMutableQuest parentQuest)
        {
            ParentQuest = parentQuest;
        }

        private void Update(IEnumerable<DataContracts.Missions.IObjectiveCountReward> objectiveCountRewards)
        {
            if (objectiveCountRewards == null)
                return;

            // An incoming List is passed through as is; any other sequence is copied once with
            // ToList.
            var milestonesRewards = objectiveCountRewards as List<DataContracts.Missions.IObjectiveCountReward> ??
                                    objectiveCountRewards.ToList();

            _milestones.Update(milestonesRewards);
        }

        public string InstanceId => _mission?.InstanceId;
        
        /// <summary>
        /// Objectives are matched by InstanceId. Any existing objective not in the new data is
        /// reported as removed and dropped from the dictionary. A null
        /// collection leaves objectives unchanged.
        /// </summary>
        private void UpdateObjectives(ICollection<IMissionObjective> objectives)
        {
            if (objectives == null)
                return;

            var newObjectives = new List<IObjective>();
            // Starts as every current objective. Each one found in the new data is taken out, so
            // what remains are those absent from the data.
            var oldObjectives = _objectives.Values.ToList();

            foreach (var objective in objectives)
            {
                if (!_objectives.ContainsKey(objective.InstanceId))
                {
                    // A new objective is subscribed to Recalculate before its first Update, so its
                    // later changes update mission progress.
                    _objectives[objective.InstanceId] = new Objective();
                    _objectives[objective.InstanceId].Updated += Recalculate;
                    newObjectives.Add(_objectives[objective.InstanceId]);
                }
                else
                {
                    oldObjectives.Remove(_objectives[objective.InstanceId]);
                }

                // Runs for new and existing entries alike. A duplicate InstanceId in the data
                // updates the same objective twice, with the later entry applied last.
                _objectives[objective.InstanceId].Update(objective);
            }

            // ToList snapshots the matches, since removing from a dictionary while enumerating it
            // throws InvalidOperationException. Unsubscribing stops removed objectives from
            // calling Recalculate.
            foreach (var pair in _objectives.Where(p => oldObjectives.Contains(p.Value)).ToList())
            {
                pair.Value.Updated -= Recalculate;
                _objectives.Remove(pair.Key);
            }

            // Events fire once the dictionary is final, so handlers see the new set.
            if (newObjectives.Any())
                ObjectivesAdded?.Invoke(newObjectives);
            if (oldObjectives.Any())
                ObjectivesRemoved?.Invoke(oldObjectives.Cast<IObjective>());
        }

        public IEnumerable<IReward> UncollectedRewards => _rewardsCollection.UncollectedRewards;

        public IEnumerable<IReward> CollectedRewards => _rewardsCollection.CollectedRewards;

        public IEnumerable<IReward> UnlockedRewards => _rewardsCollection.UnlockedRewards;

        public event Action<IEnumerable<IReward>> RewardsUnlocked
        {
            add { _rewardsCollection.RewardsUnlocked += value; }
            remove { _rewardsCollection.RewardsUnlocked -= value; }
        }

        public event Action RewardsUpdated
        {
            add { _rewardsCollection.RewardsUpdated += value; }
            remove { _rewardsCollection.RewardsUpdated -= value; }
        }

        public bool IsCollected(IReward reward)
        {
            return _rewardsCollection.IsCollected(reward);
        }

        public bool IsAvailableToCollect(IReward reward)
        {
            return _rewardsCollection.IsAvailableToCollect(reward);
        }

        public bool IsReceived(IReward reward)
        {
            return _rewardsCollection.IsReceived(reward);
        }

        public IUncollectedReward GetUncollectedReward(IReward reward)
        {
            return _rewardsCollection.GetUncollectedReward(reward);
        }
        
        /// <summary>
        /// The mission itself enumerates its objectives through GetEnumerator.
        /// </summary>
        public IEnumerable<IObjective> Objectives => this;

        public void Update(IEnumerable<IUncollectedReward> rewards)
        {
            _rewardsCollection.Update(rewards);
        }

        /// <summary>
        /// Update(data) calls this with the milestone and mission reward templates.
        /// </summary>
        public void Update(IEnumerable<IReward> rewardTemplates)
        {
            _rewardsCollection.Update(rewardTemplates);
        }

        public void Collect(IEnumerable<IReward> rewards)
        {
            _rewardsCollection.Collect(rewards);
        }

        public IEnumerator<IObjective> GetEnumerator()
        {
            // Enumerates the live dictionary values, so changing objectives during enumeration
            // throws.
            return _objectives.Values.Cast<IObjective>().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        
        public void Dispose()
        {
            _lifecycle.Completed -= LifecycleOnCompleted;
            _lifecycle.Dispose();
        }

        /// <summary>
        /// Declared last but initialized before the constructor body runs, which the constructor
        /// relies on when it subscribes to MilestoneReached.
        /// </summary>
        private readonly MilestoneCollection _milestones = new MilestoneCollection();
        private readonly RewardCollection _rewardsCollection = new RewardCollection();
    }
}
