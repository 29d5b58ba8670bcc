/*
 * GDK request carrying feature-win data. Win and AccumulatedWin are nullable so they can be left
 * unset, and one tuple pairs a feature name with its win-changed count.
 */
using SelneTia.CyleBex.Core.Types;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request
{
    public class FeatureTotalWinChangedRequest : GdkRequest
    {
        public FeatureTotalWinChangedRequest() { }

        public FeatureTotalWinChangedRequest(string userId, string jsonPayload)
            : base(userId, jsonPayload)
        {
        }

        public long? Win { get; set; }
        public ITuple<string, int> FeatureNameAndWinChangedCount { get; set; }
        public long? AccumulatedWin { get; set; }
        public string MissionResults { get; set; }
    }
}
