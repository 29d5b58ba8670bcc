using CodeTitans.JSon;

namespace Elrorex.Gdk.Configuration
{
    /// <summary>
    /// The jackpot values shown in the game, one a tier, and how often they are refreshed in seconds.
    /// </summary>
    public class GdkJackpotConfiguration
    {
        public GdkJackpotConfiguration(long[] jackpotLevels, float updateInterval)
        {
            JackpotLevels = jackpotLevels;
            UpdateInterval = updateInterval;
        }

        public long[] JackpotLevels { get; private set; }
        public float UpdateInterval { get; private set; }

        internal void Write(JSonWriter writer)
        {
            using (writer.WriteObject("jackpot"))
            {
                using (writer.WriteArray("levels"))
                {
                    foreach (long level in JackpotLevels ?? new long[0])
                    {
                        writer.WriteValue(level);
                    }
                }
                writer.WriteMember("updateInterval", UpdateInterval);
            }
        }
    }
}
