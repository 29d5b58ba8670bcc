/*
 * Reads a reward multiplier and an XP amount from JSON.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts
{
    public class RewardMultiplierInfo : IRewardMultiplierInfo, IJSonReadable
    {
        public void Read(IJSonObject input)
        {
            Multiplier = input["multiplier"].SingleValue;
            // XP rounds to nearest with ties to even, so 12.5 gives 12 and 13.5 gives 14.
            Xp = (long) Math.Round(input["xp"].DoubleValue);
        }

        public float Multiplier { get; private set; }

        public long Xp { get; private set; }
    }
}
