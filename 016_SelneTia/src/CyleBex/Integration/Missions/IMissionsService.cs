/*
 * Declares two mission service interfaces with the same name in different namespaces. The older
 * one keeps an obsolete fetch and push event. The v2 one combines periodic updating, with an
 * optional int request and an IMissionsData response, mission reading and reward collection.
 */
namespace SelneTia.CyleBex.Integration.Missions
{
    using System;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.DataContracts.Missions;
    using SelneTia.CyleBex.Integration.Missions.v2;

    // Kept for backwards compatibility.
    // Refactored and cleaned up version with Missions.v2 namespace.
    public interface IMissionsService
    {
        /// <summary>
        /// The Obsolete attribute carries only a message, so calls still compile, with a warning.
        /// </summary>
        [Obsolete("Use Missions.v2 namespace for core-tech missions domain")]
        IPromise<IMissionsData> GetMissions(int? gameId = null);

        [Obsolete("Use Missions.v2 namespace for core-tech missions domain")]
        event Action<IMissionProgressPush> MissionProgressUpdated;
    }
}

namespace SelneTia.CyleBex.Integration.Missions.v2
{
    using System;
    using System.Collections.Generic;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.DataContracts.Missions;
    using SelneTia.CyleBex.Domains.Missions;
    using SelneTia.CyleBex.Integration.Session;

    /// <summary>
    /// UpdateOnce takes the same int? as the old GetMissions gameId and returns the same
    /// IMissionsData.
    /// </summary>
    public interface IMissionsService : IPeriodicUpdater<int?, IMissionsData>, IMissionsReader, IRewardable
    {
        [Obsolete("Use Updated event instead. This will only fire on a faye push, not on every update.")]
        event Action<IMissionProgressPush> MissionProgressUpdated;

        IPromise CollectReward(IReward reward);

        IPromise CollectRewards(IEnumerable<IReward> rewards);

        IPromise RefreshUncollectedRewards();
    }
}
