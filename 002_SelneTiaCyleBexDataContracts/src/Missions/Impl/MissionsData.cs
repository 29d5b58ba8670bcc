/*
 * Reads a list of missions, after the inherited ErrorableData.Read has run on the same object.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Missions.Impl
{
    internal class MissionsData : ErrorableData, IMissionsData
    {
        private const string MissionsKey = "missions";

        public ICollection<IMission> Missions { get; private set; }

        public override void Read(IJSonObject input)
        {
            base.Read(input);
            // Returns early with Missions left null when the key is missing or not an array. The
            // base read has already happened by this point.
            if (!input.Contains(MissionsKey) || !input[MissionsKey].IsArray)
                return;
            this.Missions = new List<IMission>();
            foreach (IJSonObject missionData in input[MissionsKey].ArrayItems)
                this.Missions.Add(Json.ToObject<Mission>(missionData));
        }
    }
}
