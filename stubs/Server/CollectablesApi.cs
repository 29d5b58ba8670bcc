// Stands in for the game's server ("Atlas"): the collectables REST calls under /api/collectables (season, boxes, album status, opening boxes, trading, item updates).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    /// <summary>
    /// The season and its albums come from data/collectables.json at each call (their times are
    /// relative to now); the player's album status (items, unopened boxes, duplicates) is kept.
    /// A box gives the album's next uncollected item, or one duplicate once all are collected;
    /// duplicates trade for a box, or coins once the album is complete. The box that completes a
    /// set or the album pays its rewards.
    /// Errors answer 422 with {code, message}.
    /// </summary>
    public class CollectablesApi
    {
        public const string BasePath = "/api/collectables";

        private const int Unprocessable = 422;

        private readonly ServerState _state;
        private readonly DataFiles _data;
        // Rewards paid since the last update_items reply, which reports them.
        private JsonArray _unreported = new JsonArray();

        public CollectablesApi(ServerState state, DataFiles data)
        {
            _state = state;
            _data = data;
        }

        public bool Handles(string path)
        {
            return path.StartsWith(BasePath + "/");
        }

        public ServerReply Handle(ServerRequest request)
        {
            lock (_state)
            {
                if (string.IsNullOrEmpty(request.Get("api_token")))
                {
                    return Failure(400, "Missing required parameter 'api_token'");
                }
                switch (request.Path.Substring(BasePath.Length))
                {
                    case "/get_collectables":
                        return new ServerReply(new JsonObject
                        {
                            ["season"] = _data.LoadObject("collectables")["season"].DeepClone(),
                            ["user_albums_status"] = _state.AlbumStatuses.DeepClone()
                        });
                    case "/boxes":
                        return Boxes(request);
                    case "/user_album_status":
                        return AlbumStatuses(request);
                    case "/open_box":
                        return OpenBox(request);
                    case "/trade":
                        return Trade(request);
                    case "/update_items":
                        return UpdateItems(request);
                    default:
                        return ServerReply.NotFound(request.Path);
                }
            }
        }

        private JsonObject FindAlbum(int albumId)
        {
            var season = (JsonObject)_data.LoadObject("collectables")["season"];
            foreach (JsonObject album in (JsonArray)season["albums"])
            {
                if (ServerState.ToLong(album["id"]) == albumId)
                {
                    return album;
                }
            }
            return null;
        }

        private ServerReply Boxes(ServerRequest request)
        {
            var albumId = request.GetInt("album_id", -1);
            var album = FindAlbum(albumId);
            var status = _state.FindAlbumStatus(albumId);
            if (album == null || status == null)
            {
                return Failure(Unprocessable, "Unknown album " + albumId);
            }
            return new ServerReply(new JsonObject
            {
                ["album_id"] = albumId,
                ["boxes"] = new JsonObject
                {
                    ["box_tiers"] = album["box_tiers"].DeepClone(),
                    ["unopened_boxes"] = status["unopened_boxes"].DeepClone()
                }
            });
        }

        private ServerReply AlbumStatuses(ServerRequest request)
        {
            var ids = request.GetList("album_ids");
            var statuses = new JsonArray();
            foreach (JsonObject status in _state.AlbumStatuses)
            {
                if (ids.Count == 0 || ids.Contains(ServerState.ToLong(status["album_id"]).ToString()))
                {
                    statuses.Add(status.DeepClone());
                }
            }
            return new ServerReply(new JsonObject { ["statuses"] = statuses });
        }

        private ServerReply OpenBox(ServerRequest request)
        {
            var albumId = request.GetInt("album_id", -1);
            var tierId = request.GetInt("tier_id", -1).ToString();
            var status = _state.FindAlbumStatus(albumId);
            if (status == null)
            {
                return Failure(Unprocessable, "Unknown album " + albumId);
            }
            var boxes = (JsonObject)status["unopened_boxes"];
            var count = boxes.ContainsKey(tierId) ? ServerState.ToLong(boxes[tierId]) : 0;
            if (count <= 0)
            {
                return Failure(Unprocessable, "No unopened box of tier " + tierId);
            }
            boxes[tierId] = count - 1;

            var updates = new JsonObject();
            var items = (JsonObject)status["items"];
            var given = FirstUncollected(items);
            var tradingStatus = (JsonObject)status["trading_status"];
            if (given != null)
            {
                items[given] = "Collected";
                updates[given] = "Collected";
                PayCompleted(albumId, items, given);
            }
            else
            {
                tradingStatus["duplicate_balance"] = ServerState.ToLong(tradingStatus["duplicate_balance"]) + 1;
            }
            _state.Record("box opened: album " + albumId + " tier " + tierId + (given != null ? " item " + given : " duplicate"));
            return new ServerReply(new JsonObject
            {
                ["album_id"] = albumId,
                ["tier_id"] = int.Parse(tierId),
                ["duplicate_balance"] = ServerState.ToLong(tradingStatus["duplicate_balance"]),
                ["item_updates"] = updates
            });
        }

        /// <summary>
        /// Trading pays the dearest tier the duplicate balance affords its trade price: while the
        /// album has an item uncollected it gives a box of that tier, once all are collected the
        /// album's trade coins times the tier's multiplier, paid at once. The rewards name the tier
        /// traded at (box_tier_progress). Too few duplicates for the cheapest tier are refused.
        /// </summary>
        private ServerReply Trade(ServerRequest request)
        {
            var albumId = request.GetInt("album_id", -1);
            var album = FindAlbum(albumId);
            var status = _state.FindAlbumStatus(albumId);
            if (album == null || status == null)
            {
                return Failure(Unprocessable, "Unknown album " + albumId);
            }
            var tradingStatus = (JsonObject)status["trading_status"];
            var balance = ServerState.ToLong(tradingStatus["duplicate_balance"]);
            JsonObject tier = null;
            foreach (JsonObject candidate in (JsonArray)album["box_tiers"])
            {
                var price = candidate["trade_price"];
                if (price != null && ServerState.ToLong(price) <= balance && (tier == null || ServerState.ToLong(price) > ServerState.ToLong(tier["trade_price"])))
                {
                    tier = candidate;
                }
            }
            if (tier == null)
            {
                return Failure(Unprocessable, "Too few duplicates to trade");
            }
            tradingStatus["duplicate_balance"] = balance - ServerState.ToLong(tier["trade_price"]);
            var tierId = ServerState.ToLong(tier["id"]).ToString();
            var rewarded = new JsonArray { TradeReward(tierId, "box_tier_progress", null) };
            var complete = FirstUncollected((JsonObject)status["items"]) == null;
            if (!complete)
            {
                var boxes = (JsonObject)status["unopened_boxes"];
                boxes[tierId] = (boxes.ContainsKey(tierId) ? ServerState.ToLong(boxes[tierId]) : 0) + 1;
                rewarded.Add(TradeReward(tierId, "collectable_box", null));
            }
            else
            {
                var coins = ServerState.ToLong(album["trade_coins"]) * ServerState.ToLong(tier["multiplier"]);
                _state.Balance += coins;
                rewarded.Add(TradeReward(tierId, "coins", coins));
            }
            _state.Record("traded duplicates: album " + albumId + " tier " + tierId + (complete ? " coins" : " box"));
            return new ServerReply(new JsonObject
            {
                ["album_id"] = albumId,
                ["user"] = _state.UserCopy(),
                ["rewarded"] = rewarded,
                ["trading_status"] = tradingStatus.DeepClone()
            });
        }

        /// <summary>
        /// The set of the item just given, and then its album, completed by it: their coin rewards
        /// are paid at once, each once, and kept for the next update_items reply, where the client
        /// reads each as the set's or album's reward unlocked and as its completion's reward collected.
        /// </summary>
        private void PayCompleted(int albumId, JsonObject items, string given)
        {
            var album = FindAlbum(albumId);
            foreach (JsonObject set in (JsonArray)album["sets"])
            {
                var complete = true;
                var holds = false;
                foreach (JsonObject item in (JsonArray)set["items"])
                {
                    var id = ServerState.ToLong(item["id"]).ToString();
                    complete = complete && (string)items[id] != "Uncollected";
                    holds = holds || id == given;
                }
                if (holds && complete)
                {
                    Pay((JsonArray)set["rewards"], "set", ServerState.ToLong(set["id"]).ToString());
                }
            }
            if (FirstUncollected(items) == null)
            {
                Pay((JsonArray)album["rewards"], "album", albumId.ToString());
            }
        }

        private void Pay(JsonArray rewards, string source, string linkedId)
        {
            foreach (JsonObject reward in rewards)
            {
                _state.Balance += ServerState.ToLong(reward["value"]);
                _unreported.Add(new JsonObject { ["source"] = source, ["linked_id"] = linkedId, ["item"] = reward.DeepClone(), ["collected"] = false });
                _unreported.Add(new JsonObject { ["source"] = source + "_completed", ["linked_id"] = linkedId, ["item"] = reward.DeepClone(), ["collected"] = true });
                _state.Record(source + " " + linkedId + " completed: paid " + reward["value"]);
            }
        }

        // The id of the album's first item not collected yet; none once all are.
        private static string FirstUncollected(JsonObject items)
        {
            foreach (var item in items)
            {
                if ((string)item.Value == "Uncollected")
                {
                    return item.Key;
                }
            }
            return null;
        }

        // A reward of a trade, linked to the tier traded at; coins carry their value.
        private static JsonObject TradeReward(string tierId, string type, long? value)
        {
            var item = new JsonObject { ["id"] = int.Parse(tierId), ["type"] = type };
            if (value != null)
            {
                item["value"] = value.Value;
            }
            return new JsonObject { ["source"] = "collectable_trade", ["linked_id"] = tierId, ["item"] = item, ["collected"] = true };
        }

        /// <summary>
        /// Items the player has looked at become "Shown".
        /// </summary>
        private ServerReply UpdateItems(ServerRequest request)
        {
            var albumId = request.GetInt("album_id", -1);
            var status = _state.FindAlbumStatus(albumId);
            if (status == null)
            {
                return Failure(Unprocessable, "Unknown album " + albumId);
            }
            var items = (JsonObject)status["items"];
            var updates = new JsonObject();
            foreach (var id in request.GetList("item_ids"))
            {
                if (items.ContainsKey(id) && (string)items[id] == "Collected")
                {
                    items[id] = "Shown";
                    updates[id] = "Shown";
                }
            }
            var rewards = _unreported;
            _unreported = new JsonArray();
            return new ServerReply(new JsonObject
            {
                ["album_id"] = albumId,
                ["item_updates"] = updates,
                ["rewards"] = rewards
            });
        }

        private static ServerReply Failure(int status, string message)
        {
            return new ServerReply(new JsonObject { ["code"] = status, ["message"] = message }, status);
        }
    }
}
