/*
 * Serializable entry that pairs a set of mission objective types with one icon asset path.
 */
using SelneTia.CyleBex.DataContracts.Missions;
using UnityEngine;

namespace SelneTia.JalraTo.Data.Missions
{
    [System.Serializable]
    public class MissionObjectiveIconTuple
    {
        public MissionObjectiveType[] ObjectiveTypes;
        public string AssetPath;
    }
}
