using System;
using SelneTia.JalraTo;
using SelneTia.Framework.Utility;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;
using UnityEngine.Audio;
#if NGUI
using SelneTia.Framework.View.Animation;
#endif

namespace SelneTia.JalraTo.Fx
{
    [Serializable]
    public class CoinPileRange
    {
        public string CoinPileURL = "ui/CoinPileSet_Level_1";
        public long MinRange = long.MinValue;
        public long MaxRange = long.MaxValue;

        public bool IsCoinAmountInRange(long coinAmount)
        {
            return coinAmount >= MinRange && coinAmount < MaxRange;
        }
    }
}
