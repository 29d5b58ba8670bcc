/*
 * Wraps the latest mission objective data and keeps cached copies of name, description, type,
 * rewards, conditions and limits, so earlier values stay visible when a later update omits them.
 * Update swaps in the new data, pushes its rewards into a RewardCollection, and recomputes target
 * counts and two progress measures. It then raises Completed on the first transition to completed,
 * Reset when every limit shows a reached limit whose value dropped, and Updated last. Enumerating
 * the object yields the current data's targets, and all reward queries and reward events are
 * forwarded to the RewardCollection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;

namespace SelneTia.CyleBex.Domains.Missions.Impl {
    internal class Objective : IMutableObjective {
        private IEnumerable<IRequirement> _conditions = Enumerable.Empty<IRequirement>();
        private IEnumerable<IMissionObjectiveLimit> _limits = Enumerable.Empty<IMissionObjectiveLimit>();
        private readonly RewardCollection _rewardsCollection = new RewardCollection();

        private IMissionObjective _objective;
        private string _name;
        private string _description;
        private IEnumerable<IReward> _rewards;

        /// <summary>
        /// Prefers the live data's name and falls back to the last non-empty cached name when the
        /// live value is null.
        /// </summary>
        public string Name => _objective?.Name ?? _name;

        public string Description => _objective?.Description ?? _description;
        public MissionObjectiveType Type { get; private set; }

        public event Action Updated;
        public event Action<IEnumerable<IReward>> Completed;
        public event Action Reset;

        /// <summary>
        /// False until the first non-null objective arrives.
        /// </summary>
        public bool IsCompleted => _objective?.Status == MissionObjectiveStatusType.Completed;

        public float AccumulatedProgress { get; private set; }

        public float AverageProgress { get; private set; }

        public IEnumerable<IReward> Rewards => _objective?.Rewards ?? _rewards;

        public int TargetCount { get; private set; }

        public int CompletedTargetCount { get; private set; }

        public IEnumerable<IMissionObjectiveTarget> Targets => this;

        public IEnumerable<IRequirement> Conditions => _objective?.Conditions ?? _conditions;

        public IEnumerable<IMissionObjectiveLimit> Limits => _objective?.Limits ?? _limits;

        /// <summary>
        /// Mean of each target's Progress(): for example, two targets at 1.0 and 0.5 give 0.75. It
        /// stays 0 when there are no targets.
        /// </summary>
        private void CalculateAverageProgress() {
            AverageProgress = 0;
            if (!(_objective?.Targets?.Count > 0)) return;

            foreach (var target in _objective.Targets) {
                AverageProgress += target.Progress();
            }

            AverageProgress /= _objective.Targets.Count;
        }

        /// <summary>
        /// Summed target values divided by summed non-null target values: for example, values 3 and
        /// 2 against targets 5 and 10 give 5/15 ≈ 0.33. It stays 0 when there are no targets.
        /// </summary>
        private void CalculateAccumulatedProgress() {
            AccumulatedProgress = 0;
            if (!(_objective?.Targets?.Count > 0)) return;

            long totalPossible = 0;
            foreach (var target in _objective.Targets) {
                AccumulatedProgress += target.Value;
                if (target.TargetValue != null) totalPossible += target.TargetValue.Value;
            }

            AccumulatedProgress /= totalPossible;
        }

        /// <summary>
        /// A target counts as completed only when its value equals its target value exactly, so a
        /// target with no target value never counts.
        /// </summary>
        private void CountTargets() {
            TargetCount = 0;
            CompletedTargetCount = 0;

            if (!(_objective?.Targets?.Count > 0)) return;

            foreach (var target in _objective.Targets) {
                TargetCount++;
                if (target.TargetValue == target.Value) CompletedTargetCount++;
            }
        }

        /// <summary>
        /// A null objective is ignored entirely, and no events fire.
        /// </summary>
        public void Update(IMissionObjective objective) {
            if (objective == null) return;

            // Completion state and previous limits are captured before _objective is replaced,
            // because both are compared against the new data below.
            var wasCompleted = IsCompleted;

            // Previous limits are keyed by type, keeping the last non-null limit when a type
            // repeats.
            var existingLimits =
                _objective?.Limits?.Where(l => l != null).GroupBy(l => l.Type).ToDictionary(g => g.Key, g => g.Last());

            _objective = objective;
            // Rewards now reads from the new objective, so the collection receives the current
            // reward templates.
            Update(Rewards);
            CacheObjectiveValues();

            // Reset is signalled only when there is at least one limit and every limit has a known
            // type seen in the previous data, is reached, and has a lower value than before (for
            // example, previous 5 and new 0). Any other limit stops the scan with false.
            var objReset = false;
            foreach (var limit in _objective.Limits ?? Enumerable.Empty<IMissionObjectiveLimit>()) {
                if (limit == null || limit.Type == MissionObjectiveLimitType.Unknown ||
                    existingLimits?.ContainsKey(limit.Type) != true) {
                    objReset = false;
                    break;
                }

                if (limit.Reached && existingLimits[limit.Type].Value > limit.Value) {
                    objReset = true;
                }
                else {
                    objReset = false;
                    break;
                }
            }

            CountTargets();
            CalculateAverageProgress();
            CalculateAccumulatedProgress();

            // Completed fires only on the false-to-true transition, after the rewards have been
            // added as pending.
            if (IsCompleted && !wasCompleted) {
                _rewardsCollection.AddPending(Rewards);
                Completed?.Invoke(Rewards);
            }

            if (objReset) {
                Reset?.Invoke();
            }

            Updated?.Invoke();
        }

        /// <summary>
        /// Name and description are cached only when non-empty, and type only when known. The list
        /// caches are replaced whenever the new list is non-null, even if it is empty.
        /// </summary>
        private void CacheObjectiveValues() {
            if (!string.IsNullOrEmpty(_objective.Name)) _name = _objective.Name;

            if (!string.IsNullOrEmpty(_objective.Description)) _description = _objective.Description;
            if (Type != _objective.Type && _objective.Type != MissionObjectiveType.Unknown) Type = _objective.Type;
            if (_objective?.Rewards?.Count >= 0) _rewards = _objective.Rewards;
            if (_objective?.Conditions?.Count >= 0) _conditions = _objective.Conditions;
            if (_objective?.Limits?.Count >= 0) _limits = _objective.Limits;
        }

        public string InstanceId => _objective?.InstanceId;

        /// <summary>
        /// Enumerates the live targets, or nothing before any data has arrived.
        /// </summary>
        public IEnumerator<IMissionObjectiveTarget> GetEnumerator() {
            return
                _objective?.Targets?.GetEnumerator() ?? Enumerable.Empty<IMissionObjectiveTarget>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public IEnumerable<IReward> UncollectedRewards => _rewardsCollection.UncollectedRewards;
        public IEnumerable<IReward> CollectedRewards => _rewardsCollection.CollectedRewards;
        public IEnumerable<IReward> UnlockedRewards => _rewardsCollection.UnlockedRewards;

        /// <summary>
        /// Subscriptions are passed straight to the RewardCollection, so handlers attach there
        /// rather than to this object.
        /// </summary>
        public event Action RewardsUpdated {
            add { _rewardsCollection.RewardsUpdated += value; }
            remove { _rewardsCollection.RewardsUpdated -= value; }
        }

        public event Action<IEnumerable<IReward>> RewardsUnlocked {
            add { _rewardsCollection.RewardsUnlocked += value; }
            remove { _rewardsCollection.RewardsUnlocked -= value; }
        }

        public bool IsCollected(IReward reward) {
            return _rewardsCollection.IsCollected(reward);
        }

        public bool IsAvailableToCollect(IReward reward) {
            return _rewardsCollection.IsAvailableToCollect(reward);
        }

        public bool IsReceived(IReward reward) {
            return _rewardsCollection.IsReceived(reward);
        }

        public IUncollectedReward GetUncollectedReward(IReward reward) {
            return _rewardsCollection.GetUncollectedReward(reward);
        }

        public void Update(IEnumerable<IUncollectedReward> rewards) {
            _rewardsCollection.Update(rewards);
        }

        public void Update(IEnumerable<IReward> rewardTemplates) {
            _rewardsCollection.Update(rewardTemplates);
        }

        public void Collect(IEnumerable<IReward> rewards) {
            _rewardsCollection.Collect(rewards);
        }
    }
}
