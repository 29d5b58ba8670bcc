/*
 * Chooses a jackpot-button frame sprite for each game by its spritesheet name from a
 * ScriptableObject list, falling back to DefaultData when no entry matches.
 */
using System;
using System.Linq;
using UnityEngine;
namespace SelneTia.JalraTo.Data.GameInfo
{
    [CreateAssetMenuAttribute(fileName = "GameInfoConfiguratorDatabase", menuName = "JalraTo/GameInfo/GameInfoConfiguratorDatabase", order = 1)]
    public class GameInfoConfiguratorDatabase :ScriptableObject
    {
        public GameInfoCustomData[] GameInfoCustomDataInfos;
        public GameInfoCustomData DefaultData;

        /// <summary>
        /// Names are compared exactly, so case matters here; the first matching entry wins.
        /// </summary>
        public GameInfoCustomData GetJackpotInfo(string SpriteSheetName)
        {
            var jackpotInfo = GameInfoCustomDataInfos.Where(x =>  x.SpriteSheetName == SpriteSheetName).FirstOrDefault();

           if(jackpotInfo == null)
            {
                return DefaultData;
            }

            return jackpotInfo;
        }
    }



   


    


    [Serializable]
    public class GameInfoCustomData
    {
        public string SpriteSheetName;
        public Sprite JackpotButtonsFrameSprite;
    }
}
