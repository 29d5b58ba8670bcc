/*
 * Keeps one reward entry per objective-count key and fires MilestoneReached when the
 * completed-objective count reaches an entry's target. Update reconciles the entries with a server
 * list: it creates entries for new keys, refreshes existing ones and drops keys that no longer
 * appear. UpdateObjectiveCompletedCount stores the latest count and rescans every entry, marking
 * newly reached ones. Count and ReachedMilestones feed MilestoneProgress. ReachedMilestones
 * changes only on that rescan, so Update alone leaves it as it was.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Missions.Impl
{
    internal class MilestoneCollection :
        IEnumerable<IObjectiveCountReward>
    {
        public event Action<IObjectiveCountReward> MilestoneReached;

        private readonly IDictionary<int, IMutableObjectiveCountReward> _objectiveCountRewards = new Dictionary<int, IMutableObjectiveCountReward>();

        public IEnumerable<IReward> Rewards => _objectiveCountRewards.Values.SelectMany(o=>o.Rewards);
        public int Count { get; private set; }
        public int ReachedMilestones { get; private set; }
        /// <summary>
        /// For example, 2 reached out of a Count of 4 gives 0.5.
        /// </summary>
        public float MilestoneProgress => ReachedMilestones / (float)Count;

        private int _objectiveCompletedCount;

        public void Update(IEnumerable<DataContracts.Missions.IObjectiveCountReward> objectiveCountRewards)
        {
            if (objectiveCountRewards == null)
            {
                return;
            }

            // Every current key starts out marked for removal and is struck off when the incoming
            // list names it again, so whatever is left afterwards was absent from the update.
            var toRemove = _objectiveCountRewards.Keys.ToList();
            // Count is rebuilt from scratch and counts each non-null entry supplied, not each
            // distinct key.
            Count = 0;
            foreach (var update in objectiveCountRewards)
            {
                if (update == null)
                {
                    continue;
                }

                if (!_objectiveCountRewards.ContainsKey(update.Count))
                {
                    var reward = new ObjectiveCountReward();
                    _objectiveCountRewards[update.Count] = reward;
                }

                _objectiveCountRewards[update.Count].Update(update);

                toRemove.Remove(update.Count);

                Count += 1;
            }

            if (toRemove.Any())
            {
                foreach (var count in toRemove)
                {
                    _objectiveCountRewards.Remove(count);
                }
            }
        }

        public void UpdateObjectiveCompletedCount(int count)
        {
            _objectiveCompletedCount = count;
            CheckForMilestoneCompletion();
        }

        /// <summary>
        /// Only entries not already reached can fire the event, and SetReach runs before the
        /// invoke, so each entry is reported at most once. For example, a completed count of 3 with
        /// targets 1, 3 and 5 fires twice and leaves ReachedMilestones at 2.
        /// </summary>
        private void CheckForMilestoneCompletion()
        {
            ReachedMilestones = 0;
            foreach (var rewards in _objectiveCountRewards.Values)
            {
                if (!rewards.IsReached && rewards.TargetCount <= _objectiveCompletedCount)
                {
                    rewards.SetReach(true);
                    MilestoneReached?.Invoke(rewards);
                }

                if (rewards.IsReached)
                {
                    ReachedMilestones += 1;
                }
            }
        }

        public IEnumerator<IObjectiveCountReward> GetEnumerator()
        {
            return _objectiveCountRewards.Values.Cast<IObjectiveCountReward>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
