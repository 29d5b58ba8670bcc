/*
 * Reads a set of string connection and session fields from a flat JSON object. Every field follows
 * the same rule: it is set only when its key exists and its value is not JSON null. A missing key
 * and an explicit null therefore both leave the property null. No value is converted to another
 * type; each is stored as the string StringValue returns.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class LoneStarData : ILoneStarData
    {
        private const string LoneStarUrlKey = "lonestar_url";
        private const string ServerHostKey = "server_host";
        private const string PlatformAccountIdKey = "platform_account_id";
        private const string GameIdKey = "game_id";
        private const string GameSessionIdKey = "game_session_id";
        private const string VariationKey = "variation";
        public string LoneStarUrl{ get; private set; }
        public string ServerHost { get; private set; }
        public string PlatformAccountId { get; private set; }
        public string GameId { get; private set; }
        public string GameSessionId { get; private set; }
        public string Variation { get; private set; }
        
        public void Read(IJSonObject input)
        {
            // The IsNull check keeps StringValue from being taken on a JSON null, so a key sent as
            // null reads the same as an absent key.
            if (input.Contains(LoneStarUrlKey) && !input[LoneStarUrlKey].IsNull)
            {
                LoneStarUrl = input[LoneStarUrlKey].StringValue;
            }
            if (input.Contains(ServerHostKey) && !input[ServerHostKey].IsNull)
            {
                ServerHost = input[ServerHostKey].StringValue;
            }
            if (input.Contains(PlatformAccountIdKey) && !input[PlatformAccountIdKey].IsNull)
            {
                PlatformAccountId = input[PlatformAccountIdKey].StringValue;
            }
            if (input.Contains(GameIdKey) && !input[GameIdKey].IsNull)
            {
                GameId = input[GameIdKey].StringValue;
            }
            if (input.Contains(GameSessionIdKey) && !input[GameSessionIdKey].IsNull)
            {
                GameSessionId = input[GameSessionIdKey].StringValue;
            }
            if (input.Contains(VariationKey) && !input[VariationKey].IsNull)
            {
                Variation = input[VariationKey].StringValue;
            }
        }
    }
}
