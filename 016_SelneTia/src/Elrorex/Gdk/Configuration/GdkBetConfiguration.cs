/*
 * Holds the offered bet levels, the selected index into them, the index limits and a multiplier,
 * all fixed at construction. `Validate` checks only that the levels exist and that the selected
 * index falls inside them. `Write` emits everything as one "bet" object.
 */
using CodeTitans.JSon;

namespace Elrorex.Gdk.Configuration
{
    /// <summary>
    /// The bet levels offered, the allowed range of indices into them and the selected index.
    /// </summary>
    public class GdkBetConfiguration
    {
        public GdkBetConfiguration(uint betLevelIndex, long[] availableBetLevels, uint minBetLevel, uint maxBetLevel, int betMultiplier)
        {
            BetLevelIndex = betLevelIndex;
            AvailableBetLevels = availableBetLevels;
            MinBetLevel = minBetLevel;
            MaxBetLevel = maxBetLevel;
            BetMultiplier = betMultiplier;
        }

        public uint BetLevelIndex { get; private set; }
        public long[] AvailableBetLevels { get; private set; }
        public uint MinBetLevel { get; private set; }
        public uint MaxBetLevel { get; private set; }
        public int BetMultiplier { get; private set; }

        /// <summary>
        /// For levels {100, 200, 500}, index 2 is valid and index 3 is not. Min, max and the
        /// multiplier are not checked against the levels.
        /// </summary>
        internal bool Validate()
        {
            return AvailableBetLevels != null && AvailableBetLevels.Length > 0
                && BetLevelIndex < AvailableBetLevels.Length;
        }

        internal void Write(JSonWriter writer)
        {
            using (writer.WriteObject("bet"))
            {
                writer.WriteMember("betLevelIndex", BetLevelIndex);
                using (writer.WriteArray("availableBetLevels"))
                {
                    // A null array is written as an empty JSON array rather than failing.
                    foreach (long level in AvailableBetLevels ?? new long[0])
                    {
                        writer.WriteValue(level);
                    }
                }
                // Written as stored, even when they lie outside the levels' range.
                writer.WriteMember("minBetLevel", MinBetLevel);
                writer.WriteMember("maxBetLevel", MaxBetLevel);
                writer.WriteMember("betMultiplier", BetMultiplier);
            }
        }
    }
}
