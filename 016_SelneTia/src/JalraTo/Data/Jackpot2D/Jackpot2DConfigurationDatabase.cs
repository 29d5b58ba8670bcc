/*
 * Holds the prefab sets used for 2D jackpot tickers and the mapping that picks one set per game. A
 * game's spritesheet name is first resolved to a JackPotConfigurationType through
 * JackpotTypeGameTuples. That type then selects a Jackpot2DInfo from JackpotsInfos, whose fields
 * give the prefab for each ticker target.
 */
using System;
using System.Linq;
using SelneTia.JalraTo.Mvp.Jackpots;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.Mvp.Models.Jackpots;
using UnityEngine;
namespace SelneTia.JalraTo.Data.Jackpot2D
{
    [CreateAssetMenu(fileName = "Jackpot2DConfigurationDatabase", menuName = "JalraTo/Jackpot/Jackpot2DConfigurationDatabase", order = 1)]
    public class Jackpot2DConfigurationDatabase : ScriptableObject
    {
        public Jackpot2DInfo[] JackpotsInfos;

        public Jackpot2DTypeGameTuple[] JackpotTypeGameTuples;


        /// <summary>
        /// Matching ignores case, so "GameA" and "gamea" resolve to the same type. A null tuple
        /// array, a null or empty name, or no match all yield Default.
        /// </summary>
        public Jackpot2DInfo.JackPotConfigurationType GetJackpotJackPotConfigurationTypeByGameSpritesheetName(string gameSpritesheetName)
        {
            var configurationType = Jackpot2DInfo.JackPotConfigurationType.Default;
            if (JackpotTypeGameTuples != null && !string.IsNullOrEmpty(gameSpritesheetName))
            {
                var tuple = JackpotTypeGameTuples.Where(x => String.Compare(x.GameSpritesheetName, gameSpritesheetName, true) == 0).FirstOrDefault();
                if (tuple != null)
                {
                    configurationType = tuple.JackPotConfigurationType;
                }
            }

            return configurationType;
        }


        /// <summary>
        /// Returns the first info whose JackPotConfiguration equals the type, or null if the array
        /// has none.
        /// </summary>
        public Jackpot2DInfo GetJackpotInfo(Jackpot2DInfo.JackPotConfigurationType type)
        {
            Jackpot2DInfo view = JackpotsInfos.Where(x => x.JackPotConfiguration == type).FirstOrDefault();
            return view;
        }

    }








    [Serializable]
    public class Jackpot2DInfo
    {
        /// <summary>
        /// Default is also the fallback result of the spritesheet-name lookup, so the Default entry
        /// in JackpotsInfos serves every unmapped game.
        /// </summary>
        public enum JackPotConfigurationType
        {
            Default,
            Yellow
        }

        public JackPotConfigurationType JackPotConfiguration;

        public GameObject SingleInGameView;
        public GameObject HighLimitSingleInGameView;


        //NORMAL TILEVIEW
        public GameObject SingleTileView;
        public GameObject SapTileView;
        public GameObject WapTileView;
        public GameObject LightningLinkTileView;
        public GameObject LightningLinkTileViewTop;
        public GameObject LightningLinkTileViewLeft;
        public GameObject LightningLinkTileViewRight;


        //HIGH LIMIT TILEVIEW
        public GameObject HighLimitTileView;
        public GameObject HighLimitSapTileView;
        public GameObject HighLimitWapTileView;
        public GameObject HighLimitLightningLinkTileView;
        public GameObject HighLimitLightningLinkTileViewTop;
        public GameObject HighLimitLightningLinkTileViewLeft;
        public GameObject HighLimitLightningLinkTileViewRight;
    }


    /// <summary>
    /// One row of the mapping from spritesheet name to configuration type.
    /// </summary>
    [Serializable]
    public class Jackpot2DTypeGameTuple
    {
        public string GameSpritesheetName;
        public Jackpot2DInfo.JackPotConfigurationType JackPotConfigurationType;
    }
}
