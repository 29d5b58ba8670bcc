/*
 * Carries the player's session values and writes them as a nested "session" object. The values are
 * set once by the constructor, and no setter is open to callers. Write is internal and is called
 * from GdkConfiguration.ToString while that method's root object is open, so it adds one member to
 * an object it neither opens nor closes.
 */
using CodeTitans.JSon;

namespace Elrorex.Gdk.Configuration
{
    /// <summary>
    /// The player's session: balance, the server session and round token, and how recovery is
    /// treated.
    /// </summary>
    public class GdkSessionConfiguration
    {
        /// <summary>
        /// Passes a null RTP variant, so Write omits the rtpVariant member.
        /// </summary>
        public GdkSessionConfiguration(string playerId, long balance, string sessionId, long roundToken, bool wasBrokenRestore, int recoveryRetries)
            : this(playerId, balance, sessionId, roundToken, wasBrokenRestore, recoveryRetries, null)
        {
        }

        public GdkSessionConfiguration(string playerId, long balance, string sessionId, long roundToken, bool wasBrokenRestore, int recoveryRetries, string rtpVariant)
        {
            PlayerId = playerId;
            Balance = balance;
            SessionId = sessionId;
            RoundToken = roundToken;
            WasBrokenRestore = wasBrokenRestore;
            RecoveryRetries = recoveryRetries;
            RtpVariant = rtpVariant;
        }

        public string PlayerId { get; private set; }
        public long Balance { get; private set; }
        public string SessionId { get; private set; }
        public long RoundToken { get; private set; }
        /// <summary>
        /// True when the engine should not restore the previous play.
        /// </summary>
        public bool WasBrokenRestore { get; private set; }
        public int RecoveryRetries { get; private set; }
        public string RtpVariant { get; private set; }

        /// <summary>
        /// Writes a named object, so the writer must already be inside an open JSON object when
        /// this is called.
        /// </summary>
        internal void Write(JSonWriter writer)
        {
            using (writer.WriteObject("session"))
            {
                writer.WriteMember("playerId", PlayerId);
                // Balance and roundToken are written as the long values given; no range or sign
                // check is made here.
                writer.WriteMember("balance", Balance);
                writer.WriteMember("sessionId", SessionId);
                writer.WriteMember("roundToken", RoundToken);
                writer.WriteMember("wasBrokenRestore", WasBrokenRestore);
                writer.WriteMember("recoveryRetries", RecoveryRetries);
                // Only rtpVariant is optional. The other six members are always written, including
                // null player and session ids.
                if (RtpVariant != null)
                {
                    writer.WriteMember("rtpVariant", RtpVariant);
                }
            }
        }
    }
}
