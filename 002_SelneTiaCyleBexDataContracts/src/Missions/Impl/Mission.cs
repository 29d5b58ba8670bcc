/*
 * Builds a mission from a JSON object, reading each known key only when it is present. Absent keys
 * leave their properties at the defaults: null strings and collections, zero numbers, and default
 * TimeSpan and DateTime. Scalars are copied directly, and times are converted from seconds or
 * epoch values. Nested arrays become lists of objectives, rewards and objective count rewards
 * through their own readers. A second call to Read overwrites only the properties whose keys
 * appear in the new input and keeps the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.DataContracts.Impl;
using SelneTia.CyleBex.DataContracts.Missions;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Missions.Impl
{
	internal class Mission : IMission, IJSonReadable
	{
		/// <summary>
		/// These constants are the JSON property names on the wire; changing one changes which
		/// input key fills the matching property.
		/// </summary>
		private const string IdKey = "id";
		private const string InstanceIdKey = "instance_id";
		private const string TemplateIdKey = "template_id";
		private const string TemplateNameKey = "template_name";
		private const string TemplateDescriptionKey = "template_description";
		private const string ProgressionTypeKey = "progression_type";
		private const string NameKey = "name";
		private const string StatusKey = "status";
		private const string TimeLeftKey = "time_left";
		private const string StartTimeKey = "start_time";
		private const string EndTimeKey = "end_time";
		private const string GameAssignmentKey = "game_assignment";
		private const string GameIdsKey = "game_ids";
		private const string ObjectivesKey = "objectives";
		private const string RewardsKey = "rewards";
		private const string ObjectiveCountRewardsKey = "objective_count_rewards";
		private const string DisplayTypeKey = "display_type";
        private const string ContributionTypeKey = "contribution_type";

		public int Id { get; private set; }
		public string InstanceId { get; private set; }
		public int TemplateId { get; private set; }
		public string TemplateName { get; private set; }
		public string TemplateDescription { get; private set; }
		public string ProgressionType { get; private set; }
		public string Name { get; private set; }
		public string Status { get; private set; }
	    public string DisplayType { get; private set; }
		public TimeSpan TimeLeft { get; private set; }
		public DateTime StartTime { get; private set; }
		public DateTime EndTime { get; private set; }
		public GameAssignmentType GameAssignment { get; private set; }
        public ContributionType ContributionType { get; private set; }

		public ICollection<string> GameIds { get; private set; }
		public ICollection<IMissionObjective> Objectives { get; private set; }
		public ICollection<IReward> Rewards { get; private set; }
		public ICollection<IObjectiveCountReward> ObjectiveCountRewards { get; private set; }

		public void Read(IJSonObject input)
		{
			if (input.Contains(IdKey))
			{
				Id = input[IdKey].Int32Value;
			}
			if (input.Contains(InstanceIdKey))
			{
				InstanceId = input[InstanceIdKey].StringValue;
			}
			if (input.Contains(TemplateIdKey))
			{
				TemplateId = input[TemplateIdKey].Int32Value;
			}
			if (input.Contains(TemplateNameKey))
			{
				TemplateName = input[TemplateNameKey].StringValue;
			}
			if (input.Contains(TemplateDescriptionKey))
			{
				TemplateDescription = input[TemplateDescriptionKey].StringValue;
			}
			if (input.Contains(ProgressionTypeKey))
			{
				ProgressionType = input[ProgressionTypeKey].StringValue;
			}
			if (input.Contains(NameKey))
			{
				Name = input[NameKey].StringValue;
			}
			if (input.Contains(StatusKey))
			{
				Status = input[StatusKey].StringValue;
			}
			if (input.Contains(DisplayTypeKey))
			{
				DisplayType = input[DisplayTypeKey].StringValue;
			}
			if (input.Contains(TimeLeftKey))
			{
				// time_left is taken as fractional seconds, so 90.5 becomes a TimeSpan of 1 minute
				// 30.5 seconds.
				TimeLeft = TimeSpan.FromSeconds(input[TimeLeftKey].DoubleValue);
			}
			if (input.Contains(StartTimeKey))
			{
				// Both start_time and end_time are epoch values converted by
				// Json.ToDateTimeFromEpoch.
				StartTime = Json.ToDateTimeFromEpoch(input[StartTimeKey]);
			}
			if (input.Contains(EndTimeKey))
			{
				EndTime = Json.ToDateTimeFromEpoch(input[EndTimeKey]);
			}
			if (input.Contains(GameAssignmentKey))
			{
				// Only "all" and "list" are recognised, and matching is case-sensitive; any other
				// string leaves GameAssignment unchanged, which on a new object is the enum
				// default.
				switch (input[GameAssignmentKey].StringValue)
				{
					case "all":
						this.GameAssignment = GameAssignmentType.All;
						break;
					case "list":
						this.GameAssignment = GameAssignmentType.List;
						break;
				}
			}
			// Each array is read only if the key exists and holds an array; a non-array value is
			// ignored and leaves the previous collection, or null.
			if (input.Contains(GameIdsKey) && input[GameIdsKey].IsArray)
			{
				// A new list is created on every read, so a repeated Read replaces the entries
				// rather than appending to them.
				GameIds = new List<string>();
				foreach (IJSonObject itemInput in input[GameIdsKey].ArrayItems)
				{
					this.GameIds.Add(itemInput.StringValue);
				}
			}
			if (input.Contains(ObjectivesKey) && input[ObjectivesKey].IsArray)
			{
				Objectives = new List<IMissionObjective>();
				foreach (IJSonObject itemInput in input[ObjectivesKey].ArrayItems)
				{
					this.Objectives.Add(Json.ToObject<MissionObjective>(itemInput));
				}
			}
			if (input.Contains(RewardsKey) && input[RewardsKey].IsArray)
			{
				this.Rewards = new List<IReward>();
				foreach (IJSonObject itemInput in input[RewardsKey].ArrayItems)
				{
					// Rewards are built by the Reward.Create factory, unlike the other arrays,
					// which go through Json.ToObject with a fixed concrete type.
					this.Rewards.Add(DataContracts.Impl.Reward.Create(itemInput));
				}
			}
			if (input.Contains(ObjectiveCountRewardsKey) && input[ObjectiveCountRewardsKey].IsArray)
			{
				ObjectiveCountRewards = new List<IObjectiveCountReward>();
				foreach (IJSonObject itemInput in input[ObjectiveCountRewardsKey].ArrayItems)
				{
					this.ObjectiveCountRewards.Add(Json.ToObject<ObjectiveCountReward>(itemInput));
				}
			}
            if (input.Contains(ContributionTypeKey))
            {
                // Unlike game_assignment, an unrecognised string here does not leave the old
                // value; it sets ContributionType.Unknown.
                ContributionType = ContributionTypeCreator.Create(input[ContributionTypeKey].StringValue);
            }
		}
	}
}
