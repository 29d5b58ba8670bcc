/*
 * Collects unclaimed rewards from the debug console at four scopes: the first objective of the
 * current mission that has any, all of its objectives together, the mission's own rewards, or
 * every mission's and objective's rewards. Each command gathers an IEnumerable<IReward>, logs the
 * ids through DebugLogUncollectedRewardsId and hands the same sequence to CollectRewards.
 * CollectRewards calls the missions model and logs success or failure from the returned promise.
 * The SelectMany sequences are deferred, so each step that reads them enumerates them again,
 * including the callbacks.
 */
using SelneTia.Cashman.Models.Missions;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.CyleBex.Domains.Missions;
using SelneTia.Framework.Debugging;
using System.Collections.Generic;
using System.Linq;
using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.JalraTo.Debugging.Commands.Rewards
{
    public class DebugMissionsRewardsCollect : DebugCommand
    {
        /// <summary>
        /// Looked up with Get on every access, so each command reads the model as it is at that
        /// moment.
        /// </summary>
        ICashmanMissionsModel MissionsModel
        {
            get { return Get<ICashmanMissionsModel>(); }
        }

        [CommandHandler(Group = "Missions", Description = "MissionCollectAnObjectiveUncollectedRewards")]
        public void MissionCollectAnObjectiveUncollectedRewards()
        {
            if (MissionsModel.HasCurrentMission)
            {
                foreach (var missionObjective in MissionsModel.CurrentMission.Value)
                {
                    if (missionObjective.UncollectedRewards.Any())
                    {
                        DebugLogUncollectedRewardsId(missionObjective.UncollectedRewards);
                        CollectRewards(missionObjective.UncollectedRewards);
                        // Stops after the first objective with rewards; later objectives are left
                        // for another call.
                        break;
                    }
                }
            }
            else
            {
                Log.Warn(this, "there is no active mission");
            }
        }

        [CommandHandler(Group = "Missions", Description = "MissionCollectAllObjectiveUncollectedRewards")]
        public void MissionCollectAllObjectiveUncollectedRewards()
        {
            if (MissionsModel.HasCurrentMission)
            {
                // Flattens the uncollected rewards of every objective in the current mission; the
                // mission's own rewards are not included.
                var objectiveUncollectedRewards = MissionsModel.CurrentMission.Value.SelectMany((objective) =>
                {
                    return objective.UncollectedRewards;
                });

                if (objectiveUncollectedRewards.Any())
                {
                    DebugLogUncollectedRewardsId(objectiveUncollectedRewards);
                    CollectRewards(objectiveUncollectedRewards);
                }
            }
            else
            {
                Log.Warn(this, "there is no active mission");
            }
        }

        [CommandHandler(Group = "Missions", Description = "MissionCollectMissionRewards")]
        public void MissionCollectMissionRewards()
        {
            if (MissionsModel.HasCurrentMission)
            {
                if (MissionsModel.CurrentMission.Value.UncollectedRewards.Any())
                {
                    IEnumerable<IReward> uncollectedRewards = MissionsModel.CurrentMission.Value.UncollectedRewards;
                    // Passing false makes the log line read "Mission Reward" rather than
                    // "Objective Reward".
                    DebugLogUncollectedRewardsId(uncollectedRewards, false);
                    CollectRewards(uncollectedRewards);
                }
            }
            else
            {
                Log.Warn(this, "there is no active mission");
            }
        }

        [CommandHandler(Group = "Missions", Description = "MissionCollectAllRewards")]
        public void MissionCollectAllRewards()
        {
            if (MissionsModel.HasCurrentMission)
            {
                // Covers every mission in Missions, not just the current one, but still requires a
                // current mission. There is no Any check here, so an empty result reaches
                // CollectRewards and is logged as a failure there.
                var uncollectedRewards = MissionsModel.Missions.SelectMany((mission) =>
                {
                    return mission.UncollectedRewards.Concat(mission.SelectMany((objective) =>
                    {
                        return objective.UncollectedRewards;
                    }));
                });

                DebugLogUncollectedRewardsId(uncollectedRewards, false);
                CollectRewards(uncollectedRewards);
            }
        }

        private void DebugLogUncollectedRewardsId(IEnumerable<IReward> rewards, bool isObjectiveReward = true)
        {
            var uncollectedRewardsIds = rewards.Select(r => r.Id.ToString()).ToArray();
            // Rewards with ids 3 and 7 give "Objective Reward: uncollectedRewardIds:3,7".
            Log.Debug(this, "{0} Reward: uncollectedRewardIds:{1}", isObjectiveReward ? "Objective" : "Mission", string.Join(",", uncollectedRewardsIds));
        }

        private void CollectRewards(IEnumerable<IReward> rewards)
        {
            // An empty or null sequence is never sent to the model.
            if(!rewards.IsNullOrEmpty())
            {
                MissionsModel
                    .CollectRewards(rewards)
                    .Then(() =>
                    {
                        // Success and failure lines list each reward's ToString, not its Id as the
                        // earlier log does.
                        Log.Debug(this, "CollectRewards: Success : uncollectedRewardsIds:{0}", string.Join(",", rewards.Select(r => r.ToString()).ToArray()));
                    })
                    .Fail((ex) =>
                    {
                        Log.Warn(this, "CollectRewards: Fail : uncollectedRewardsIds:{0} ex:{1}", string.Join(",", rewards.Select(r => r.ToString()).ToArray()), ex);
                    });
            }
            else
            {
                Log.Warn(this, "CollectRewards: Fail: uncollectedRewards are null or empty");
            }
        }
    }
}
