/*
 * Holds reward data for reaching a target count, together with a reached flag that callers set
 * through SetReach. Reached is raised only when that flag turns from false to true.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;

namespace SelneTia.CyleBex.Domains.Missions.Impl {
    internal class ObjectiveCountReward : IMutableObjectiveCountReward {
        private DataContracts.Missions.IObjectiveCountReward _data;

        /// <summary>
        /// Reports 0 until data has been supplied.
        /// </summary>
        public int TargetCount => _data?.Count ?? 0;

        public IEnumerable<IReward> Rewards => _data?.Rewards;

        public bool IsReached { get; private set; }

        public event Action Reached;

        public void Update(DataContracts.Missions.IObjectiveCountReward objectiveCountReward) {
            _data = objectiveCountReward;
        }

        /// <summary>
        /// Reached fires before IsReached is updated, so handlers that read IsReached still see
        /// false.
        /// </summary>
        public void SetReach(bool isReached) {
            if (IsReached != isReached && isReached) {
                Reached?.Invoke();
            }

            IsReached = isReached;
        }
    }
}
