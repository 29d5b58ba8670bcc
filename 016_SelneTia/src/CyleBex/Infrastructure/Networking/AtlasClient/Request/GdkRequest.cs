/*
 * Abstract base holding the fields shared by GDK requests. The parameterless constructor leaves
 * UserId and JsonPayload null for initializer-style use. JsonPayload can be set only through the
 * two-argument constructor.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request
{
    public abstract class GdkRequest
    {
        protected GdkRequest() { }

        protected GdkRequest(string userId, string jsonPayload)
        {
            UserId = userId;
            JsonPayload = jsonPayload;
        }

        public string UserId { get; set; }
        public string JsonPayload { get; private set; }
        public int? GameId { get; set; }
        public long Wager { get; set; }
        public long Token { get; set; }
        public string SessionId { get; set; }
        public string GameSignature { get; set; }
        public ICollection<long> WagerPerLevel { get; set; }
    }
}
