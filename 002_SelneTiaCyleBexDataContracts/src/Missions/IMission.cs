using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts.Missions
{
    /// <summary>
    /// Mission model.
    /// </summary>
    public interface IMission
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        int Id { get; }

        /// <summary>
        /// Gets the instance id.
        /// </summary>
        /// <value>The instance id.</value>
        string InstanceId { get; }

        /// <summary>
        /// Gets the template id.
        /// </summary>
        /// <value>The template id.</value>
        int TemplateId { get; }

        /// <summary>
        /// Gets the name of the template.
        /// </summary>
        /// <value>The name of the template.</value>
        string TemplateName { get; }

        /// <summary>
        /// Gets the description of the template.
        /// </summary>
        /// <value>The description of the template.</value>
        string TemplateDescription { get; }

        /// <summary>
        /// Gets the progression_type.
        /// </summary>
        string ProgressionType { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>The status.</value>
        string Status { get; }

        /// <summary>
        /// Gets the display type.
        /// </summary>
        /// <value>The display type.</value>
        [Obsolete("Will change to enum when clearly defined")]
        string DisplayType { get; }

        /// <summary>
        /// Gets the time left.
        /// </summary>
        /// <value>The time left.</value>
        TimeSpan TimeLeft { get; }

        /// <summary>
        /// Gets the start time.
        /// </summary>
        /// <value>
        /// The start time.
        /// </value>
        DateTime StartTime { get; }

        /// <summary>
        /// Gets the end time.
        /// </summary>
        /// <value>
        /// The end time.
        /// </value>
        DateTime EndTime { get; }

        /// <summary>
        /// Gets the type of the game assignment.
        /// </summary>
        /// <value>
        /// The type of the game assignment.
        /// </value>
        GameAssignmentType GameAssignment { get; }

        /// <summary>
        /// Gets the type of the contribution.
        /// </summary>
        /// <value>
        /// The type of the contribution.
        /// </value>
        ContributionType ContributionType { get; }

        /// <summary>
        /// Gets the game ids.
        /// </summary>
        /// <value>The game ids.</value>
        ICollection<string> GameIds { get; }

        /// <summary>
        /// Gets the objectives.
        /// </summary>
        /// <value>The objectives.</value>
        ICollection<IMissionObjective> Objectives { get; }

        /// <summary>
        /// Gets the rewards.
        /// </summary>
        /// <value>
        /// The reward.
        /// </value>
        ICollection<IReward> Rewards { get; }

        /// <summary>
        /// Gets the objective count rewards.
        /// </summary>
        /// <value>The objective count reward.</value>
        ICollection<IObjectiveCountReward> ObjectiveCountRewards { get; }
    }
}
