using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts.Missions
{
    /// <summary>
    /// Objective within a mission, with its targets, limits and conditions.
    /// </summary>
    public interface IMissionObjective
    {
        /// <summary>
        /// Gets the instance id.
        /// </summary>
        /// <value>The instance id.</value>
        string InstanceId { get; }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>The status.</value>
        MissionObjectiveStatusType Status { get; }

        /// <summary>
        /// Gets the targets.
        /// </summary>
        /// <value>The targets.</value>
        ICollection<IMissionObjectiveTarget> Targets { get; }

        /// <summary>
        /// Gets the limits.
        /// </summary>
        /// <value>
        /// The limits.
        /// </value>
        ICollection<IMissionObjectiveLimit> Limits { get; } 

        /// <summary>
        /// Gets the conditions.
        /// </summary>
        /// <value>
        /// The conditions.
        /// </value>
        ICollection<IRequirement> Conditions { get; } 

        /// <summary>
        /// Gets the reward.
        /// </summary>
        /// <value>The reward.</value>
        ICollection<IReward> Rewards { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        string Description { get; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        MissionObjectiveType Type { get; }

        /// <summary>
        /// Gets the difficulty.
        /// </summary>
        /// <value>
        /// The difficulty.
        /// </value>
        MissionObjectiveDifficulty Difficulty { get; }
    }
}
