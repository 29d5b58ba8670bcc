/*
 * Scriptable asset that maps mission objective types to icon asset paths. Each entry lists several
 * objective types that share one path, and a lookup scans entries in array order.
 */
using System;
using System.Linq;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Data.Missions;
using SelneTia.CyleBex.DataContracts.Missions;
using UnityEngine;
using UnityEngine.Serialization;

namespace SelneTia.JalraTo.Data.Jackpot2D
{
    
    [CreateAssetMenu(fileName = "MissionObjectiveIconConfigurationDatabase",
                     menuName = "JalraTo/Missions/MissionObjectiveIconConfigurationDatabase", order = 1)]
    public class MissionObjectiveIconConfigurationDatabase : ScriptableObject
    {
        #region Public

        public MissionObjectiveIconTuple[] ObjectiveIcons;
        
        /// <summary>
        /// Returns the AssetPath of the first entry whose ObjectiveTypes contains the type. When
        /// several entries list the same type, the earliest one wins. If no entry matches, the
        /// result is an empty string, never null.
        /// </summary>
        public string GetObjectiveIconAssetPath(MissionObjectiveType type)
        {
            var result = string.Empty;

            // The query is lazy and only runs when the check below enumerates it. An entry with a
            // null ObjectiveTypes array throws at that point.
            var icon = ObjectiveIcons.Where(objectiveIcon => objectiveIcon.ObjectiveTypes.Contains(type));
            if (!icon.IsNullOrEmpty())
            {
                result = icon.First().AssetPath;
            }

            return result;
        }

        #endregion
    }
}
