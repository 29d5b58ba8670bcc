/*
 * Serializable description of the coin pile asset used for a range of coin amounts, with a
 * constructor that checks the bounds and a test for whether an amount falls in the range.
 */
using System;

namespace SelneTia.JalraTo.Fx
{
    [Serializable]
    public class CoinPileElement
    {
        public long MinRange = 0;
        public long MaxRange;
        public string CoinPileURL = "ui/CoinPileSet_Level_1";

        public CoinPileElement(string coinPileUrl, long minRange, long maxRange)
        {
            if (string.IsNullOrEmpty(coinPileUrl))
            {
                throw new ArgumentException("CoinPileElement - Argument coinPileUrl cannot be null or empty", "coinPileUrl");
            }
            if (minRange < 0)
            {
                throw new ArgumentException("CoinPileElement - Argument minRange cannot be less than 0", "minRange");
            }
            // maxRange must be positive and strictly above minRange, so an empty range such as 5
            // to 5 is rejected.
            if (maxRange <= 0 || maxRange <= minRange)
            {
                throw new ArgumentException("CoinPileElement - Argument maxRange cannot be less or equal than 0 OR less or equal than minRange", "maxRange");
            }

            CoinPileURL = coinPileUrl;
            MinRange = minRange;
            MaxRange = maxRange;
        }

        public bool IsCoinAmountInRange(long coinAmount)
        {
            // The range is half-open: with MinRange 0 and MaxRange 100, an amount of 99 matches
            // and 100 does not, so neighbouring elements can share a bound without overlapping.
            return (coinAmount >= this.MinRange) && (coinAmount < this.MaxRange);
        }
    }
}
