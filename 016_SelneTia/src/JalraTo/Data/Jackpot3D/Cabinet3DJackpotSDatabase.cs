/*
 * Describes 3D cabinet jackpot prefabs and cabinet placements, grouped so that a game can be
 * matched to one set of prefabs. CabinetConfigurationDatabase maps a game's spritesheet name to a
 * JackPotConfigurationType and selects the Cabinet3DJackpotsInfo asset with that type. That
 * asset's Get then returns a prefab, with its transform, for a jackpot kind and roller level. The
 * same database also returns placement and asset-path data for each GameCabinet. The static using
 * lets JackPotConfigurationType be named without its enclosing class.
 */
using SelneTia.CyleBex.DataContracts;
using System;
using System.Linq;
using UnityEngine;
using static SelneTia.JalraTo.Data.Jackpot3D.Cabinet3DJackpotsInfo;
namespace SelneTia.JalraTo.Data.Jackpot3D
{
    /// <summary>
    /// One asset per configuration type; JackPotConfiguration is the key
    /// CabinetConfigurationDatabase searches by.
    /// </summary>
    [CreateAssetMenu(fileName = "Cabinets3DJackpotsInfo", menuName = "JalraTo/GameInfo/Cabinets3DJackpotsInfo", order = 1)]
    public class Cabinet3DJackpotsInfo : ScriptableObject
    {
        public enum JackPotConfigurationType
        {
            Default,
            DoubleArc,
            DoubleArcWalkingDead2
        }

        public JackPotConfigurationType JackPotConfiguration;

        public Cabinet3DJackpotInfo NoJackpotPrefab;
        public Cabinet3DJackpotInfo NormalSingleJackpotPrefab;
        public Cabinet3DJackpotInfo HiRollerSingleJackpotPrefab;
        public Cabinet3DJackpotInfo NormalSapJackpotPrefab;
        public Cabinet3DJackpotInfo HiRollerSapJackpotPrefab;
        public Cabinet3DJackpotInfo NormalWapJackpotPrefab;
        public Cabinet3DJackpotInfo HiRollerWapJackpotPrefab;
        public Cabinet3DJackpotInfo NormalLightningLinkJackpotPrefab;
        public Cabinet3DJackpotInfo HiRollerLightningLinkJackpotPrefab;

      
        /// <summary>
        /// Chooses between the normal and high-roller entry for each jackpot kind. None, or any
        /// value outside the four listed kinds, returns NoJackpotPrefab whatever HighRoller is.
        /// </summary>
        public Cabinet3DJackpotInfo Get(Cabinet3DJackpotsInfo.JackpotType jackpotType, bool HighRoller)
        {
            switch(jackpotType)
            {
                case Cabinet3DJackpotsInfo.JackpotType.Single:
                    return HighRoller?HiRollerSingleJackpotPrefab:NormalSingleJackpotPrefab;
                case Cabinet3DJackpotsInfo.JackpotType.Sap:
                    return HighRoller ? HiRollerSapJackpotPrefab : NormalSapJackpotPrefab;
                case Cabinet3DJackpotsInfo.JackpotType.Wap:
                    return HighRoller ? HiRollerWapJackpotPrefab : NormalWapJackpotPrefab;
                case Cabinet3DJackpotsInfo.JackpotType.LightningLink:
                    return HighRoller ? HiRollerLightningLinkJackpotPrefab : NormalLightningLinkJackpotPrefab;
                default:
                    return NoJackpotPrefab;
            }
        }

        public enum JackpotType
        {
            None,
            Single,
            Sap,
            Wap,
            LightningLink
        }
    }




    [CreateAssetMenu(fileName = "Cabinet3DJackpotsInfoDatabase", menuName = "JalraTo/GameInfo/Cabinet3DJackpotsInfoDatabase", order = 1)]
    public class CabinetConfigurationDatabase : ScriptableObject
    {
        public Cabinet3DJackpotsInfo[] Cabinet3DJackpotsInfos;
        public CabinetInfo[] CabinetInfos;

        public JackpotTypeGameTuple[] JackpotTypeGameTuples;


        /// <summary>
        /// Returns the first asset whose JackPotConfiguration equals type, or null when none does.
        /// </summary>
        public Cabinet3DJackpotsInfo GetJackpotInfo(JackPotConfigurationType type)
        {
            Cabinet3DJackpotsInfo configuration = Cabinet3DJackpotsInfos.Where(x => x.JackPotConfiguration == type).FirstOrDefault();
            return configuration;
        }

        /// <summary>
        /// Returns the first CabinetInfo for the cabinet type, or null.
        /// </summary>
        public CabinetInfo GetCabinetInfo(GameCabinet type)
        {
            CabinetInfo info = CabinetInfos.Where(x => x.CabinetType == type).FirstOrDefault();
            return info;
        }

        /// <summary>
        /// Matches the spritesheet name ignoring case; no tuple array or no match yields Default.
        /// Unlike the 2D database, a null or empty name is not rejected first and is compared like
        /// any other.
        /// </summary>
        public Cabinet3DJackpotsInfo.JackPotConfigurationType GetJackpotJackPotConfigurationTypeByGameSpritesheetName(string gameSpritesheetName)
        {
            var configurationType = JackPotConfigurationType.Default;
            if (JackpotTypeGameTuples != null)
            {
                var tuple = JackpotTypeGameTuples.Where(x => String.Compare(x.GameSpritesheetName, gameSpritesheetName, true) == 0).FirstOrDefault();
                if (tuple != null)
                {
                    configurationType = tuple.JackPotConfigurationType;
                }
            }

            return configurationType;
        }
    }


    /// <summary>
    /// Placement and asset paths for one cabinet model; the initializers make a new entry start as
    /// a Helix cabinet with its prefab path and screen texture suffix.
    /// </summary>
    [Serializable]
    public class CabinetInfo
    {
        public TransformData TransformData;
        public GameCabinet CabinetType = GameCabinet.Helix;
        public string PrefabPath = "gameTiles/CashHelixHD";
        public string ScreenPathTextureSuffix = "_Screen_Helix_Verve";
    }



    [Serializable]
    public class JackpotTypeGameTuple
    {
        public string GameSpritesheetName;
        public Cabinet3DJackpotsInfo.JackPotConfigurationType JackPotConfigurationType;
    }

    /// <summary>
    /// A jackpot prefab paired with the transform values to place it with.
    /// </summary>
    [Serializable]
    public class Cabinet3DJackpotInfo
    {
        public TransformData TransformData;
        public UnityEngine.GameObject PrefabReference;
    }
}
