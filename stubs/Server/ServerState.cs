// Stands in for the game's server ("Atlas"): the little state that the calls change (the player and balance, bonuses, jackpot wins, favourites, rewards, collectables).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    /// <summary>
    /// One player, read from the data files at start and changed by the calls. Every handler holds
    /// the lock on this object while it reads or changes it.
    /// </summary>
    public class ServerState
    {
        public ServerState(DataFiles data)
        {
            Settings = data.LoadObject("server");
            User = data.LoadObject("user");
            Bonuses = (JsonArray)data.LoadObject("bonuses")["bonuses"];
            var jackpots = data.LoadObject("jackpots");
            JackpotWins = (JsonArray)jackpots["jackpots_wins"];
            var games = data.LoadObject("games");
            Favourites = new List<int>();
            foreach (var id in (JsonArray)games["favourite_games"])
            {
                Favourites.Add((int)id);
            }
            UncollectedRewards = (JsonArray)data.LoadObject("rewards")["uncollected_rewards"];
            AlbumStatuses = (JsonArray)data.LoadObject("collectables")["user_albums_status"];
            Events = new List<string>();
            Payments = new HashSet<string>();
        }

        /// <summary>
        /// data/server.json, changed at run time by POST /debug/settings: refuse_install,
        /// install_refusal {status, code, message}, version (a block added to every Atlas reply),
        /// account_status (replaces init's), gdpr_consent_required, faye_timeout_ms, lose_payment_replies.
        /// </summary>
        public JsonObject Settings { get; private set; }

        public JsonObject User { get; private set; }
        public JsonArray Bonuses { get; private set; }
        public JsonArray JackpotWins { get; private set; }
        public List<int> Favourites { get; private set; }
        public JsonArray UncollectedRewards { get; private set; }
        public JsonArray AlbumStatuses { get; private set; }

        /// <summary>
        /// The transactions whose coins were added to the balance.
        /// </summary>
        public HashSet<string> Payments { get; private set; }

        /// <summary>
        /// What the client reported (log events, errors, device info, CRM actions ...), newest
        /// last, for a test or a try to read from GET /debug/state.
        /// </summary>
        public List<string> Events { get; private set; }

        /// <summary>
        /// A round whose bet was placed and not yet settled: the next game selected is asked to
        /// recover it (select_game's apply_recover).
        /// </summary>
        public bool RoundOpen { get; set; }

        public int Installs { get; set; }
        public int Inits { get; set; }

        public long Balance
        {
            get { return ToLong(User["balance"]); }
            set { User["balance"] = value; }
        }

        public string ApiToken
        {
            get { return User.ContainsKey("api_token") ? (string)User["api_token"] : null; }
            set { User["api_token"] = value; }
        }

        /// <summary>
        /// A number however it is held: read from a file, set by a call, or quoted.
        /// </summary>
        public static long ToLong(JsonNode node)
        {
            if (node == null)
            {
                return 0;
            }
            var text = node.ToJsonString().Trim('"');
            return (long)Math.Round(double.Parse(text, System.Globalization.CultureInfo.InvariantCulture));
        }

        public bool SettingFlag(string name)
        {
            var value = Settings[name];
            return value != null && value.GetValueKind() == System.Text.Json.JsonValueKind.True;
        }

        public JsonObject UserCopy()
        {
            return (JsonObject)User.DeepClone();
        }

        public JsonObject FindAlbumStatus(int albumId)
        {
            foreach (JsonObject status in AlbumStatuses)
            {
                if (ToLong(status["album_id"]) == albumId)
                {
                    return status;
                }
            }
            return null;
        }

        public void Record(string what)
        {
            lock (this)
            {
                Events.Add(DateTime.UtcNow.ToString("HH:mm:ss ") + what);
                if (Events.Count > 200)
                {
                    Events.RemoveAt(0);
                }
            }
        }

        public JsonObject Describe()
        {
            var favourites = new JsonArray();
            foreach (var id in Favourites)
            {
                favourites.Add(id);
            }
            var events = new JsonArray();
            foreach (var line in Events)
            {
                events.Add(line);
            }
            return new JsonObject
            {
                ["installs"] = Installs,
                ["inits"] = Inits,
                ["settings"] = Settings.DeepClone(),
                ["user"] = UserCopy(),
                ["bonuses"] = Bonuses.DeepClone(),
                ["jackpots_wins"] = JackpotWins.DeepClone(),
                ["favourite_games"] = favourites,
                ["uncollected_rewards"] = UncollectedRewards.DeepClone(),
                ["user_albums_status"] = AlbumStatuses.DeepClone(),
                ["events"] = events
            };
        }
    }
}
