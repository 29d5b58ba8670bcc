// Stands in for the game's server's jackpots won in games: a single (bolt-on) jackpot is won by a settled bet of a game joined to its template (data/games.json) that qualifies for it (min_wager..max_wager, data/jackpots.json) and completes the template's count "win_every_bets"; an in-game (sap, wap, fixed) jackpot is won at the tier the game reports (/api/jackpots/win). A win is kept uncollected in the user's wins until /api/jackpots/collect pays it.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    public class GameJackpots
    {
        private readonly ServerState _state;
        private readonly DataFiles _data;
        private readonly Dictionary<long, long> _qualifyingBets = new Dictionary<long, long>();

        public GameJackpots(ServerState state, DataFiles data)
        {
            _state = state;
            _data = data;
        }

        /// <summary>
        /// The single jackpot wins a settled bet of the game makes (none, mostly).
        /// </summary>
        public JsonArray Settle(int gameId, long wager, ref int nextWinId)
        {
            var wins = new JsonArray();
            var jackpots = _data.LoadObject("jackpots");
            foreach (JsonObject template in (JsonArray)jackpots["jackpots_templates"])
            {
                var id = ServerState.ToLong(template["id"]);
                var every = ServerState.ToLong(template["win_every_bets"]);
                if ((string)template["jackpot_template_type"] != "single" || every <= 0 || !Joined(gameId, id)
                    || wager < ServerState.ToLong(template["min_wager"]) || wager > ServerState.ToLong(template["max_wager"]))
                {
                    continue;
                }
                long count;
                _qualifyingBets.TryGetValue(id, out count);
                _qualifyingBets[id] = ++count;
                if (count % every != 0)
                {
                    continue;
                }
                foreach (JsonObject jackpot in (JsonArray)jackpots["jackpots"])
                {
                    if (ServerState.ToLong(jackpot["template_id"]) == id)
                    {
                        var win = new JsonObject
                        {
                            ["win_id"] = nextWinId++,
                            ["type"] = "single",
                            ["template_id"] = id,
                            ["value"] = jackpot["value"].DeepClone(),
                            ["collected"] = false
                        };
                        _state.JackpotWins.Add(win);
                        _state.Record("jackpot won: " + win.ToJsonString());
                        wins.Add(win.DeepClone());
                    }
                }
            }
            return wins;
        }

        /// <summary>
        /// The win of the tier the game reports of its in-game jackpot, or null when the game has
        /// no in-game jackpot with that tier.
        /// </summary>
        public JsonObject InGameWin(int gameId, int tierPosition, string session, ref int nextWinId)
        {
            var jackpots = _data.LoadObject("jackpots");
            foreach (JsonObject template in (JsonArray)jackpots["jackpots_templates"])
            {
                var id = ServerState.ToLong(template["id"]);
                var type = (string)template["jackpot_template_type"];
                if ((type != "sap" && type != "wap" && type != "fixed") || !Joined(gameId, id))
                {
                    continue;
                }
                foreach (JsonObject jackpot in (JsonArray)jackpots["jackpots"])
                {
                    if (ServerState.ToLong(jackpot["template_id"]) != id || jackpot["instances"] == null)
                    {
                        continue;
                    }
                    foreach (JsonObject tier in (JsonArray)jackpot["instances"])
                    {
                        if (ServerState.ToLong(tier["tier_position"]) == tierPosition)
                        {
                            var win = new JsonObject
                            {
                                ["win_id"] = nextWinId++,
                                ["type"] = type,
                                ["template_id"] = id,
                                ["value"] = tier["value"].DeepClone(),
                                ["collected"] = false,
                                ["game_id"] = gameId,
                                ["tier_position"] = tierPosition,
                                ["gdk_session_id"] = session
                            };
                            _state.JackpotWins.Add(win);
                            _state.Record("jackpot won: " + win.ToJsonString());
                            return win;
                        }
                    }
                }
            }
            return null;
        }

        // Whether a game of any category lists the template among its jackpots.
        private bool Joined(int gameId, long templateId)
        {
            foreach (JsonObject category in (JsonArray)_data.LoadObject("games")["game_categories"])
            {
                foreach (JsonObject game in (JsonArray)category["game_configurations"])
                {
                    if (ServerState.ToLong(game["game_id"]) != gameId || game["jackpots_templates"] == null)
                    {
                        continue;
                    }
                    foreach (JsonObject joined in (JsonArray)game["jackpots_templates"])
                    {
                        if (ServerState.ToLong(joined["id"]) == templateId)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
