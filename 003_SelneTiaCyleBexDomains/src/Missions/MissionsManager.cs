/*
 * Combines standalone missions and quests behind one set of reader, writer and rewardable
 * interfaces. The MissionCollection and each Quest raise add, remove and completion events, and
 * this class re-raises them. Objectives are recorded by InstanceId as they are added, so progress
 * pushes and uncollected rewards can be routed to them by id. Mission events raised inside quests
 * are buffered and flushed once at the end of the quest update. Reward queries and collection fan
 * out over every mission, every mapped objective and a collection of rewards that nothing claimed.
 * DoReset rebuilds all of this state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;
using SelneTia.CyleBex.Domains.Missions.Impl;

namespace SelneTia.CyleBex.Domains.Missions {
    public class MissionsManager :
        IMissionsWriter,
        IMissionsReader,
        IEnumerable<IMission>,
        IRewardable
    {
        private readonly ITime _time;
        private readonly IDeferredCallFactory _deferredCallFactory;
        /// <summary>
        /// Quests keyed by their server InstanceId.
        /// </summary>
        private IDictionary<string, IMutableQuest> _quests;
        private MissionCollection _missions;
        /// <summary>
        /// Last games configuration applied. New quests get it before their own data, and it lets a
        /// repeat of the same instance be skipped.
        /// </summary>
        [CanBeNull] private IGamesConfiguration _gamesConfig;
        /// <summary>
        /// Missions that quests report as added or removed while Update(quests) runs. They are
        /// flushed and replaced at the end of that call.
        /// </summary>
        private List<IMission> _missionsAddedInQuest;
        private List<IMission> _missionsRemovedInQuest;

        // Temporary map. Messages from server only give instances relative to
        // their location in json. Don't expose.
        private IDictionary<string, IMutableObjective> _objectiveMap;
        /// <summary>
        /// Holds uncollected rewards whose link matched no mission or objective.
        /// </summary>
        private RewardCollection _orphanedRewards;

        private TimeSpan _timeFrame;

        public event Action Updated;

        /// <summary>
        /// Enumerates standalone missions first, then each quest's missions. The result is lazy and
        /// reflects the collections at the time it is enumerated.
        /// </summary>
        public IEnumerator<IMission> GetEnumerator()
        {
            return Missions.Concat(_quests.Values.SelectMany(q => q))
                .GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerable<IQuest> Quests => _quests.Values.Cast<IQuest>();
        /// <summary>
        /// Pending and Unknown quests are left out, while completed ones stay in.
        /// </summary>
        public IEnumerable<IQuest> CurrentQuests =>
            Quests.Where(q=>q.Lifecycle.State == State.Running || q.Lifecycle.State == State.Completed);
        public IEnumerable<IReward> OrphanedRewards => _orphanedRewards.UnlockedRewards;
        public IEnumerable<IMission> Missions => _missions;
        public IEnumerable<IMission> CurrentMissions =>
            Missions.Where(m=>m.Lifecycle.State == State.Running || m.Lifecycle.State == State.Completed);


        public MissionsManager(ITime time, IDeferredCallFactory deferredCallFactory)
        {
            _time = time;
            _deferredCallFactory = deferredCallFactory;
            Initialise();
        }

        /// <summary>
        /// Runs from the constructor and from DoReset. It replaces every collection, so earlier
        /// missions, quests, objectives and orphaned rewards are discarded, and handlers are
        /// attached only to the new MissionCollection.
        /// </summary>
        private void Initialise()
        {
            _missions = new MissionCollection(() => new Mission(_time, _deferredCallFactory));
            _missions.ObjectivesAdded += ObjectivesAdded;
            _missions.ObjectivesRemoved += ObjectivesRemoved;
            _missions.MissionCompleted += HandleMissionOrObjectiveCompleted;
            _missions.MissionsAdded += OnMissionsAdded;
            _missions.MissionsRemoved += OnMissionsRemoved;

            _quests = new Dictionary<string, IMutableQuest>();
            _orphanedRewards = new RewardCollection();
            _objectiveMap = new Dictionary<string, IMutableObjective>();
            _missionsAddedInQuest = new List<IMission>();
            _missionsRemovedInQuest = new List<IMission>();
        }

        /// <summary>
        /// Attaches reward handlers to each mission before re-raising the event, so subscribers can
        /// act on rewards straight away. An incoming List is passed on as the same object, and
        /// other sequences are copied once.
        /// </summary>
        private void OnMissionsAdded(IEnumerable<IMission> missions)
        {
            var items = (missions as List<IMission>) ?? missions.ToList();
            foreach (var mission in items)
            {
                mission.RewardsUnlocked += HandleUncollectedRewardsUnlocked;
                mission.RewardsUpdated += HandleRewardUpdated;
            }

            MissionsAdded?.Invoke(items);
        }

        /// <summary>
        /// Mirror of OnMissionsAdded: it detaches the same two handlers before re-raising.
        /// </summary>
        private void OnMissionsRemoved(IEnumerable<IMission> missions)
        {
            var items = (missions as List<IMission>) ?? missions.ToList();
            foreach (var mission in items)
            {
                mission.RewardsUnlocked -= HandleUncollectedRewardsUnlocked;
                mission.RewardsUpdated -= HandleRewardUpdated;
            }

            MissionsRemoved?.Invoke(items);
        }

        [NotNull]
        public IEnumerable<IMission> GetCurrentMissionsForGame([NotNull]IGameConfiguration game)
        {
            return _missions.GetCurrentMissionsForGame(game)
                .Concat(GetCurrentMissionsInQuestForGame(game));
        }

        [NotNull]
        public IEnumerable<IObjective> GetObjectivesForGame([NotNull] IGameConfiguration game)
        {
            return _missions.GetObjectivesForGame(game)
                .Concat(GetObjectivesInQuestForGame(game));
        }

        [NotNull]
        private IEnumerable<IMission> GetCurrentMissionsInQuestForGame(IGameConfiguration game)
        {
            if (game == null)
            {
                return Enumerable.Empty<IMission>();
            }

            return _quests.Values.SelectMany(
                q => q.GetCurrentMissionsForGame(game));
        }

        [NotNull]
        private IEnumerable<IObjective> GetObjectivesInQuestForGame(IGameConfiguration game)
        {
            if (game == null)
            {
                return Enumerable.Empty<IObjective>();
            }

            return _quests.Values.SelectMany(
                q => q.GetObjectivesForGame(game));
        }

        public event Action<IEnumerable<IQuest>> QuestsRemoved;
        public event Action<IEnumerable<IQuest>> QuestsAdded;
        public event Action<IEnumerable<IMission>> MissionsRemoved;
        public event Action<IEnumerable<IMission>> MissionsAdded;
        public event Action<TimeSpan> TimeFrameUpdated;
        public event Action Reset;

        /// <summary>
        /// A null configuration leaves the time frame unchanged. The setter raises TimeFrameUpdated
        /// only when the value differs.
        /// </summary>
        public void Update([CanBeNull]IMissionsConfiguration configuration)
        {
            if (configuration == null)
            {
                return;
            }
            TimeFrame = configuration.MissionsTimeframe;
        }

        public void Update(IEnumerable<DataContracts.Missions.IMission> missions)
        {
            _missions.Update(missions, null);
            Updated?.Invoke();
        }

        // Note: not completely 1-1 with mission collection
        private void ObjectivesAdded(IEnumerable<IObjective> objectives)
        {
            foreach (var objective in objectives.Cast<IMutableObjective>())
            {
                _objectiveMap[objective.InstanceId] = objective;
                objective.RewardsUnlocked += HandleUncollectedRewardsUnlocked;
                objective.RewardsUpdated += HandleRewardUpdated;

                if (objective.IsCompleted)
                {
                    HandleMissionOrObjectiveCompleted(objective.Rewards);
                }
                else
                {
                    objective.Completed += HandleMissionOrObjectiveCompleted;
                }
            }
        }

        /// <summary>
        /// Detaches the handlers that ObjectivesAdded may have attached. Removing a Completed
        /// handler that was never attached has no effect.
        /// </summary>
        private void ObjectivesRemoved(IEnumerable<IObjective> objectives)
        {
            foreach (var objective in objectives.Cast<IMutableObjective>())
            {
                _objectiveMap.Remove(objective.InstanceId);
                objective.RewardsUnlocked -= HandleUncollectedRewardsUnlocked;
                objective.RewardsUpdated -= HandleRewardUpdated;
                objective.Completed -= HandleMissionOrObjectiveCompleted;
            }
        }

        public void Update([CanBeNull] IGamesConfiguration games)
        {
            // Compares by reference, so passing the same instance again does nothing, even if its
            // contents changed.
            if (games == null || _gamesConfig == games)
            {
                return;
            }
            _gamesConfig = games;
            _missions.Update(games);
            foreach (var quest in _quests.Values)
            {
                quest.Update(games);
            }
            Updated?.Invoke();
        }

        /// <summary>
        /// Progress for objectives whose InstanceId is not in the map is skipped silently. Updated
        /// is raised once, after both objectives and rewards are applied.
        /// </summary>
        public void Update(IMissionProgressPush progress)
        {
            if (progress == null)
            {
                return;
            }

            foreach (var objective in progress.Objectives)
            {
                if (objective != null && _objectiveMap.ContainsKey(objective.InstanceId))
                {
                    _objectiveMap[objective.InstanceId].Update(objective);
                }
            }

            Update(progress.Rewards?.Rewarded);
            this.Updated?.Invoke();
        }

        /// <summary>
        /// Reconciles quests by InstanceId. For example, with A and B held and B and C incoming, C
        /// is created and reported added, B is refreshed, and A is removed, disposed and reported.
        /// Null entries are ignored. A new quest gets _gamesConfig before its data so its missions
        /// can be matched to games.
        /// </summary>
        public void Update(IEnumerable<DataContracts.Missions.IQuest> data)
        {
            if (data == null)
            {
                return;
            }

            var added = new List<IQuest>();
            var removed = _quests.Values.ToList();

            foreach (var quest in (data as List<DataContracts.Missions.IQuest>) ?? data.ToList())
            {
                if (quest == null)
                {
                    continue;
                }

                if (!_quests.ContainsKey(quest.InstanceId))
                {
                    var entry = _quests[quest.InstanceId] = new Quest(_time, _deferredCallFactory);
                    entry.ObjectivesAdded += ObjectivesAdded;
                    entry.ObjectivesRemoved += ObjectivesRemoved;
                    entry.MissionCompleted += HandleMissionOrObjectiveCompleted;
                    entry.MissionsAdded += OnQuestMissionsAdded;
                    entry.MissionsRemoved += OnQuestMissionsRemoved;
                    entry.Update(_gamesConfig);
                    added.Add(entry);
                }
                else
                {
                    removed.Remove(_quests[quest.InstanceId]);
                }

                _quests[quest.InstanceId].Update(quest);
            }

            if (added.Any())
            {
                QuestsAdded?.Invoke(added);
            }

            if (removed.Any())
            {
                // Keys are found by value because the removed list holds quest objects, not ids.
                // ToList copies the keys first so the dictionary is not modified while it is being
                // enumerated.
                foreach (var key in _quests.Where(p => removed.Contains(p.Value)).Select(p => p.Key).ToList())
                {
                    _quests.Remove(key);
                }
                foreach (var quest in removed)
                {
                    // Dispose runs before the handlers are detached, so any events the quest
                    // raises while disposing still reach this manager.
                    quest.Dispose();
                    quest.ObjectivesAdded -= ObjectivesAdded;
                    quest.ObjectivesRemoved -= ObjectivesRemoved;
                    quest.MissionCompleted -= HandleMissionOrObjectiveCompleted;
                    quest.MissionsAdded -= OnQuestMissionsAdded;
                    quest.MissionsRemoved -= OnQuestMissionsRemoved;
                }
                QuestsRemoved?.Invoke(removed.Cast<IQuest>());
            }

            // The buffer is replaced instead of cleared because OnMissionsAdded hands this same
            // list object to MissionsAdded subscribers.
            if (_missionsAddedInQuest.Any())
            {
                OnMissionsAdded(_missionsAddedInQuest);
                _missionsAddedInQuest = new List<IMission>();
            }

            if (_missionsRemovedInQuest.Any())
            {
                OnMissionsRemoved(_missionsRemovedInQuest);
                _missionsRemovedInQuest = new List<IMission>();
            }

            Updated?.Invoke();
        }

        private void OnQuestMissionsAdded(IEnumerable<IMission> missions)
        {
            _missionsAddedInQuest.AddRange(missions);
        }

        private void OnQuestMissionsRemoved(IEnumerable<IMission> missions)
        {
            _missionsRemovedInQuest.AddRange(missions);
        }

        public TimeSpan TimeFrame
        {
            get => _timeFrame;
            private set
            {
                if (_timeFrame == value)
                {
                    return;
                }
                _timeFrame = value;
                TimeFrameUpdated?.Invoke(_timeFrame);
            }
        }

        private void HandleMissionOrObjectiveCompleted(IEnumerable<IReward> obj)
        {
            MissionOrObjectiveCompleted?.Invoke();
        }

        private void HandleUncollectedRewardsUnlocked(IEnumerable<IReward> rewards)
        {
            RewardsUnlocked?.Invoke(rewards);
        }

        private void HandleRewardUpdated()
        {
            RewardsUpdated?.Invoke();
        }

        /// <summary>
        /// Clearing _gamesConfig lets the next Update(games) apply even when it is the same
        /// instance as before.
        /// </summary>
        public void DoReset()
        {
            _gamesConfig = null;
            Initialise();
            Reset?.Invoke();
        }

        public event Action MissionOrObjectiveCompleted;

        /// <summary>
        /// Built again on every enumeration: each mission in enumeration order, then the orphaned
        /// rewards, then each mapped objective. Each mission must be an IMutableRewardable, or Cast
        /// throws.
        /// </summary>
        private IEnumerable<IMutableRewardable> AllRewardables => 
              this.Cast<IMutableRewardable>()
                .Concat(new [] {_orphanedRewards})
                .Concat(_objectiveMap.Values.Cast<IMutableRewardable>());

        public IEnumerable<IReward> UncollectedRewards =>
            AllRewardables.SelectMany(r => r.UncollectedRewards);

        public IEnumerable<IReward> CollectedRewards =>
            AllRewardables.SelectMany(r => r.CollectedRewards);

        public IEnumerable<IReward> UnlockedRewards =>
            AllRewardables.SelectMany(r => r.UnlockedRewards);

        public event Action<IEnumerable<IReward>> RewardsUnlocked;
        public event Action RewardsUpdated;

        public bool IsCollected(IReward reward)
        {
            return AllRewardables.Any(r => r.IsCollected(reward));
        }

        public bool IsAvailableToCollect(IReward reward)
        {
            return AllRewardables.Any(r => r.IsAvailableToCollect(reward));
        }

        public bool IsReceived(IReward reward)
        {
            return AllRewardables.Any(r => r.IsReceived(reward));
        }

        /// <summary>
        /// Asks the first rewardable that returns a non-null result a second time to obtain the
        /// value. The result is null when none of them knows the reward.
        /// </summary>
        public IUncollectedReward GetUncollectedReward(IReward reward)
        {
            return AllRewardables
                .FirstOrDefault(r => r.GetUncollectedReward(reward) != null)
                ?.GetUncollectedReward(reward);
        }

        public void Collect(IEnumerable<IReward> rewards)
        {
            // The rewards are copied once so that every rewardable gets the same list, and each
            // one is offered all of them.
            var itemList = rewards.ToList();
            foreach (var rewardable in AllRewardables)
            {
                rewardable.Collect(itemList);
            }
        }

        /// <summary>
        /// Only mission, objective and quest completion rewards are routed. A mission receives
        /// MissionComplete and QuestComplete rewards whose LinkedId equals its InstanceId, and an
        /// objective receives ObjectiveComplete rewards linked to its id. Every mission and
        /// objective is updated, with an empty list when nothing links to it. For example, rewards
        /// linked to mission M, objective O and an unknown id X go to M, O and the orphaned
        /// collection respectively.
        /// </summary>
        public void Update(IEnumerable<IUncollectedReward> rewards)
        {
            if (rewards == null)
            {
                return;
            }
            var itemList = rewards
                .Where(r => r.Source == RewardSourceType.MissionComplete || r.Source == RewardSourceType.ObjectiveComplete || r.Source == RewardSourceType.QuestComplete)
                .ToList();

            // Each matched batch is subtracted from this lazy chain, which is evaluated once at
            // the end.
            var remaining = itemList.AsEnumerable();
            foreach (var mission in this.Cast<IMutableMission>())
            {
                var linkedRewards = itemList
                    .Where(r => (r.Source == RewardSourceType.MissionComplete || r.Source == RewardSourceType.QuestComplete) &&
                                r.LinkedId == mission.InstanceId)
                    .ToList();
                remaining = remaining.Except(linkedRewards);
                mission.Update(linkedRewards);
            }

            foreach (var objective in _objectiveMap.Values)
            {
                var linkedRewards = itemList
                    .Where(r => r.Source == RewardSourceType.ObjectiveComplete &&
                                r.LinkedId == objective.InstanceId)
                    .ToList();
                remaining = remaining.Except(linkedRewards);
                objective.Update(linkedRewards);
            }

            var unassociated = remaining.ToList();
            if (unassociated.Any())
            {
                _orphanedRewards.Update(unassociated.Select(o => o.Item));
                _orphanedRewards.Update(unassociated);
            }
        }
    }
}
