using System;
using System.IO;
using System.Runtime.CompilerServices;
using SelneTia.CyleBex.DataContracts;
using Xunit;

namespace SelneTia.Tests.Domains
{
    /// <summary>
    /// Server replies read through the data contracts' own readers; single quotes stand for double.
    /// </summary>
    internal static class ServerData
    {
        private const string Game = "{'config_type': 'game', 'id': 100, 'tile_size': 'small', 'internal_name': 'a', 'display_name': 'A', " +
            "'xp_multiplier': 1, 'big_win_multiplier': 10, 'sider': 'left', 'status': 'enabled', 'display_mode': 'landscape', ";

        public static T Read<T>(string json) where T : class
        {
            ParseException ex;
            var data = Factory<T>.Deserialize(json.Replace('\'', '"'), out ex);
            Assert.Null(ex);
            return data;
        }

        /// <summary>
        /// The init reply of init.json with these jackpot templates and a lobby of these games,
        /// each given as its id and the rest of its members ("1, 'jackpots_templates': [...]").
        /// </summary>
        public static IInitData Init(string templates, string[] games, [CallerFilePath] string here = "")
        {
            var lobby = "'game_categories': [{'name': 'lobby', 'game_configurations': [" +
                string.Join(",", Array.ConvertAll(games, g => Game + "'game_id': " + g + "}")) + "]}]";
            var text = File.ReadAllText(Path.Combine(Path.GetDirectoryName(here), "init.json"))
                .Replace("\"jackpots_templates\": []", ("'jackpots_templates': [" + templates + "], " + lobby).Replace('\'', '"'));
            return Read<IInitData>(text);
        }

        /// <summary>
        /// Seconds since the epoch, that many seconds from now.
        /// </summary>
        public static long Epoch(int fromNow)
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + fromNow;
        }
    }
}
