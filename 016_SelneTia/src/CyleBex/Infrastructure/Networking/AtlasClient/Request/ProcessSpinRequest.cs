/*
 * Holds the data for a process-spin call: the GdkRequest fields, a platform account id, an
 * optional win, mission results, and a tuple pairing a place-bet request with a settle-bet
 * request.
 */
using SelneTia.CyleBex.Core.Types;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request
{
    public class ProcessSpinRequest : GdkRequest
    {
        public ProcessSpinRequest()
        {

        }

        public ProcessSpinRequest(string userId, string jsonPayload) : 
            base(userId, jsonPayload)
        {
        }
        
        public string PlatformAccountId { get; set; }

        /// <summary>
        /// Null means no win value is given, as opposed to a win of zero.
        /// </summary>
        public long? Win { get; set; }

        /// <summary>
        /// Json formatted results of spinning slot machine
        /// </summary>
        public string MissionResults { get; set; }

        public ITuple<PlaceBetRequest, SettleBetRequest> Components { get; set; }
    }
}
