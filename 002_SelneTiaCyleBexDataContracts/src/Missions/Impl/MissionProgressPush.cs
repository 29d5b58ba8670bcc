/*
 * Reads a mission progress message made of updated objectives, the player and a rewards object,
 * each of them optional.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;
using SelneTia.CyleBex.DataContracts.Rewards.Impl;

namespace SelneTia.CyleBex.DataContracts.Missions.Impl
{
    internal class MissionProgressPush : IMissionProgressPush, IJSonReadable
    {
        private const string ObjectivesKey = "objectives";
        private const string UserKey = "user";
        private const string RewardsKey = "rewards";
        
        public ICollection<IMissionObjective> Objectives { get; private set; }
        public IPlayer User { get; private set; }
        public IRewardsData Rewards { get; private set; }
        
        public void Read(IJSonObject input)
        {
            // Each array element becomes a MissionObjective through Json.ToObject, in array order.
            // A missing or non-array value leaves Objectives null.
            if (input.Contains(ObjectivesKey) && input[ObjectivesKey].IsArray)
            {
                this.Objectives = new List<IMissionObjective>();
                foreach (IJSonObject objectiveObject in input[ObjectivesKey].ArrayItems)
                    this.Objectives.Add(Json.ToObject<MissionObjective>(objectiveObject));
            }
            // user and rewards are nested objects converted whole. Without its key, each property
            // stays null.
            if (input.Contains(UserKey))
                User = Json.ToObject<Player>(input[UserKey]);
            if (input.Contains(RewardsKey))
                Rewards = Json.ToObject<RewardsData>(input[RewardsKey]);
        }
    }
}
