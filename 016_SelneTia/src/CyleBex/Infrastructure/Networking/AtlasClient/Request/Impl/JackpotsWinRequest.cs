/*
 * Holds the data for a jackpot-win call: the GdkRequest fields plus the API token, client,
 * version, tier position and optional bonus win and multiplier.
 */
using SelneTia.CyleBex.Core.Types;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
    public class JackpotsWinRequest : GdkRequest
    {
        public JackpotsWinRequest()
        {

        }

        public JackpotsWinRequest(string userId, string jsonPayload) :
            base(userId, jsonPayload)
        {

        }

        public string ApiToken { get; set; }

        public string Client { get; set; }

        public string Version { get; set; }

        public int TierPosition { get; set; }

        public long? BonusWin { get; set; }

        public int? WinMultiplier { get; set; }
    }
}
