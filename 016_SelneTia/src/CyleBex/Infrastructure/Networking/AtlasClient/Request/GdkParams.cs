/*
 * Writes game-round values as JSON members. The public GdkParamsKey gives the member name callers
 * can nest them under.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request
{
    public class GdkParams : IJSonWritable
    {
        public const string GdkParamsKey = "gdk_params";

        private const string WagerKey = "wager";
        private const string TokenKey = "token";
        private const string GdkSessionIdKey = "gdk_session_id";
        private const string GameSignatureKey = "game_signature";
        private const string WinKey = "win";
        private const string WagerPerLevelKey = "wager_per_level";

        public long Wager;
        public long Token;
        public string SessionId;
        public string GameSignature;
        public long? Win;
        /// <summary>
        /// Null leaves the key out; an empty list is sent as an empty array.
        /// </summary>
        public ICollection<long> WagerPerLevel;

        /// <summary>
        /// Writes members only, with no object braces, so the caller must already have an object
        /// open. The order is fixed: wager, token, game_signature, gdk_session_id, then the
        /// optional win and wager_per_level. For example, Wager 10, Token 2, Win null and
        /// WagerPerLevel {5,5} emit wager 10, token 2, the two strings, and wager_per_level [5,5],
        /// with no win member.
        /// </summary>
        public void Write(IJSonWriter output)
        {
            output.WriteMember(WagerKey, Wager);
            output.WriteMember(TokenKey, Token);
            output.WriteMember(GameSignatureKey, GameSignature);
            output.WriteMember(GdkSessionIdKey, SessionId);

            // A Win of zero is still written; only null leaves the member out.
            if (Win != null)
            {
                output.WriteMember(WinKey, Win.Value);
            }
            if (WagerPerLevel != null)
            {
                output.WriteMember(WagerPerLevelKey);
                output.WriteArrayBegin();
                foreach (var wager in WagerPerLevel)
                {
                    output.WriteValue(wager);
                }
                output.WriteArrayEnd();
            }
        }
    }
}
