// Stands in for the game's server ("Atlas"): /api/install, /api/init and the calls whose addresses the init reply lists.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    /// <summary>
    /// One handler per address. Replies are the JSON object the client reads (no envelope); an
    /// error is sent as the headers PM_ERROR_CODE and PM_ERROR_MESSAGE, a payment error as
    /// "payment": {code, message}. When data/server.json (or /debug/settings) holds a "version"
    /// block, it is added to every reply, so {"required": {...}} makes the client ask for an update.
    /// </summary>
    public class AtlasApi
    {
        // Atlas error codes the stand-in answers with.
        private const int SomeParamRequired = 2;
        private const int GameWithGivenIdDoesntExist = 3;
        private const int BonusOfTheGivenTypeDoesntExist = 4;
        private const int ChangesCantBeApplied = 7;
        private const int UncollectedJackpotWinWithGivenIdDoesntExist = 27;
        private const int ParamApiTokenIsRequired = 1001;
        private const int FailedToConnectSocialAccount = 1008;
        private const int TransactionVerificationFailed = 2002;
        private const int InsufficientBalance = 4005;

        private readonly ServerState _state;
        private readonly DataFiles _data;
        private readonly Dictionary<string, Func<ServerRequest, ServerReply>> _routes;
        private readonly Dictionary<int, DateTime> _bonusReadyAt = new Dictionary<int, DateTime>();
        private int _nextJackpotWinId = 1000;
        private readonly GameJackpots _gameJackpots;

        public AtlasApi(ServerState state, DataFiles data)
        {
            _state = state;
            _data = data;
            _gameJackpots = new GameJackpots(state, data);
            _routes = new Dictionary<string, Func<ServerRequest, ServerReply>>
            {
                { "/api/install", Install },
                { "/api/init", Init },
                { "/api/ping", r => Ok(new JsonObject()) },
                { "/api/game_updates", GameUpdates },
                { "/api/bonuses/collect", CollectBonuses },
                { "/api/bonuses/status", BonusesStatus },
                { "/api/jackpots/load", LoadJackpots },
                { "/api/jackpots/win", JackpotWin },
                { "/api/jackpots/collect", CollectJackpotWin },
                { "/api/favourite_games/add", r => Favourite(r, true) },
                { "/api/favourite_games/remove", r => Favourite(r, false) },
                { "/api/select_game", SelectGame },
                { "/api/after_spin_update", AfterSpinUpdate },
                { "/api/gdk/place_bet", PlaceBet },
                { "/api/gdk/settle_bet", SettleBet },
                { "/api/leaderboard", r => new ServerReply(new JsonArray()) },
                { "/api/payments/catalogs", r => Ok(_data.LoadObject("catalog")) },
                { "/api/payments/create", CreatePayment },
                { "/api/payments/process_unconsumed", ProcessUnconsumedPayments },
                { "/api/crm/action", LogCrmAction },
                { "/api/crm/promotion", TriggerPromotion },
                { "/api/missions/list", r => Ok(_data.LoadObject("missions")) },
                { "/api/rewards/list", ListRewards },
                { "/api/rewards/collect", CollectRewards },
                { "/api/gdpr/consent_status", ConsentStatus },
                { "/gdpr/consent", ConsentForm },
                { "/api/age/validate", ValidateAge },
                { "/api/facebook/connect", r => Error(FailedToConnectSocialAccount, "The stand-in server connects no social account") },
                { "/api/deactivate_platform_account", r => Reported(r, new JsonObject { ["deactivated"] = true }) },
                { "/api/mobile_payload", MobilePayload },
                { "/api/log_events", r => Reported(r, new JsonObject()) },
                { "/api/log_errors", r => Reported(r, new JsonObject()) },
                { "/api/device", r => Reported(r, new JsonObject()) },
                { "/api/permissions/update", r => Reported(r, new JsonObject()) },
                { "/api/toggle_sound", r => Reported(r, new JsonObject()) },
                { "/api/tutorial_seen", r => Reported(r, new JsonObject()) },
                { "/api/contact_us", r => Reported(r, new JsonObject()) },
                { "/api/geotracking/track", r => Reported(r, new JsonObject()) },
                { "/api/season_info_seen", r => Reported(r, new JsonObject()) },
                { "/api/gdk/feature_win", r => Reported(r, new JsonObject()) },
                { "/api/gdk/recovery_log", r => Reported(r, new JsonObject()) }
            };
        }

        public bool Handles(string path)
        {
            return _routes.ContainsKey(path);
        }

        public ServerReply Handle(ServerRequest request)
        {
            lock (_state)
            {
                var reply = _routes[request.Path](request);
                var version = _state.Settings["version"] as JsonObject;
                var body = reply.Body as JsonObject;
                if (version != null && body != null)
                {
                    body["version"] = version.DeepClone();
                }
                return reply;
            }
        }

        #region Install and init

        private ServerReply Install(ServerRequest request)
        {
            if (_state.SettingFlag("refuse_install"))
            {
                var refusal = _state.Settings["install_refusal"] as JsonObject ?? new JsonObject();
                var reply = Error(refusal["code"] != null ? (int)ServerState.ToLong(refusal["code"]) : 1006,
                    refusal["message"] != null ? (string)refusal["message"] : "Install refused");
                reply.Status = refusal["status"] != null ? (int)ServerState.ToLong(refusal["status"]) : 200;
                _state.Record("install refused for device " + request.Get("device_id"));
                return reply;
            }

            _state.Installs++;
            _state.ApiToken = "stand-in-token-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            _state.Record("install: device " + request.Get("device_id") + ", client " + request.Get("client") + ", version " + request.Get("version"));
            return Ok(new JsonObject { ["user"] = _state.UserCopy() });
        }

        private ServerReply Init(ServerRequest request)
        {
            var token = request.Get("api_token");
            if (string.IsNullOrEmpty(token))
            {
                return Error(ParamApiTokenIsRequired, "Param api_token is required");
            }
            // A token kept by the client from an earlier run of the stand-in is taken as this
            // player's, so a restarted server still knows it.
            _state.ApiToken = token;
            _state.Inits++;
            _state.Record("init: client " + request.Get("client") + ", version " + request.Get("version"));

            var init = _data.LoadObject("init");
            // {"blocked": true, "display_text": ...} in the settings blocks the player.
            var accountStatus = _state.Settings["account_status"] as JsonObject;
            if (accountStatus != null)
            {
                init["account_status"] = accountStatus.DeepClone();
            }
            init["user"] = _state.UserCopy();
            init["bonuses"] = RenderBonuses(null);
            AddGames(init);
            var jackpots = _data.LoadObject("jackpots");
            init["jackpots_templates"] = jackpots["jackpots_templates"].DeepClone();
            init["jackpots_wins"] = _state.JackpotWins.DeepClone();
            return Ok(init);
        }

        private void AddGames(JsonObject reply)
        {
            var games = _data.LoadObject("games");
            var favourites = new JsonArray();
            foreach (var id in _state.Favourites)
            {
                favourites.Add(id);
            }
            reply["favourite_games"] = favourites;
            reply["game_history"] = games["game_history"].DeepClone();
            reply["game_categories"] = games["game_categories"].DeepClone();
        }

        #endregion

        #region Game updates, games and spins

        /// <summary>
        /// Sends the sections asked for: user_info, bonuses (bonus_types), jackpots,
        /// game_categories, levels, uncollected_rewards, allocated_items, piggy_bank.
        /// </summary>
        private ServerReply GameUpdates(ServerRequest request)
        {
            var reply = new JsonObject();
            if (request.GetFlag("user_info"))
            {
                reply["user"] = _state.UserCopy();
            }
            if (request.GetFlag("bonuses"))
            {
                reply["bonuses"] = RenderBonuses(BonusTypes(request));
            }
            if (request.GetFlag("jackpots"))
            {
                AddJackpots(reply);
            }
            if (request.GetFlag("game_categories"))
            {
                AddGames(reply);
            }
            if (request.GetFlag("levels"))
            {
                reply["levels"] = _data.LoadObject("init")["levels"].DeepClone();
            }
            if (request.GetFlag("uncollected_rewards"))
            {
                reply["uncollected_rewards"] = _state.UncollectedRewards.DeepClone();
            }
            if (request.GetFlag("allocated_items"))
            {
                reply["allocated_items"] = new JsonArray();
            }
            if (request.GetFlag("piggy_bank"))
            {
                reply["piggy_bank"] = _data.LoadObject("init")["piggy_bank"].DeepClone();
            }
            return Ok(reply);
        }

        private ServerReply Favourite(ServerRequest request, bool add)
        {
            int id;
            if (!int.TryParse(request.Get("game_configuration_id"), out id))
            {
                return Error(SomeParamRequired, "Param game_configuration_id is required");
            }
            _state.Favourites.Remove(id);
            if (add)
            {
                _state.Favourites.Add(id);
            }
            return Ok(new JsonObject());
        }

        private ServerReply SelectGame(ServerRequest request)
        {
            var id = request.GetInt("id", -1);
            var game = FindGame(id);
            if (game == null)
            {
                return Error(GameWithGivenIdDoesntExist, "Game with given id doesn't exist");
            }
            var selected = _data.LoadObject("selected_game");
            var configuration = (JsonObject)selected["game_configuration"];
            configuration["id"] = ServerState.ToLong(game["id"]).ToString();
            configuration["game_id"] = ServerState.ToLong(game["game_id"]).ToString();
            configuration["game_session_token"] = Guid.NewGuid().ToString("N");
            configuration["apply_recover"] = _state.RoundOpen;
            return Ok(selected);
        }

        private JsonObject FindGame(int id)
        {
            foreach (JsonObject category in (JsonArray)_data.LoadObject("games")["game_categories"])
            {
                foreach (JsonObject game in (JsonArray)category["game_configurations"])
                {
                    if (ServerState.ToLong(game["id"]) == id || ServerState.ToLong(game["game_id"]) == id)
                    {
                        return game;
                    }
                }
            }
            return null;
        }

        private ServerReply AfterSpinUpdate(ServerRequest request)
        {
            var reply = new JsonObject { ["user"] = _state.UserCopy() };
            AddJackpots(reply);
            return Ok(reply);
        }

        private ServerReply PlaceBet(ServerRequest request)
        {
            var wager = GdkParam(request, "wager");
            if (wager > _state.Balance)
            {
                return Error(InsufficientBalance, "Insufficient balance");
            }
            _state.Balance -= wager;
            _state.RoundOpen = true;
            _state.Record("bet placed: " + wager);
            return Ok(new JsonObject { ["user"] = _state.UserCopy() });
        }

        private ServerReply SettleBet(ServerRequest request)
        {
            var win = GdkParam(request, "win");
            _state.Balance += win;
            _state.RoundOpen = false;
            _state.Record("bet settled: " + win);
            var reply = new JsonObject { ["user"] = _state.UserCopy() };
            var jackpotWins = _gameJackpots.Settle(request.GetInt("game_id", -1), GdkParam(request, "wager"), ref _nextJackpotWinId);
            if (jackpotWins.Count > 0)
            {
                reply["jackpots_wins"] = jackpotWins;
            }
            return Ok(reply);
        }

        /// <summary>
        /// Bets come as JSON {"gdk_params": {...}}; a form may send "gdk_params[wager]".
        /// </summary>
        private static long GdkParam(ServerRequest request, string name)
        {
            long value;
            var json = request.Json as JsonObject;
            var gdk = json != null ? json["gdk_params"] as JsonObject : null;
            if (gdk != null && gdk[name] != null && long.TryParse(gdk[name].ToString(), out value))
            {
                return value;
            }
            return long.TryParse(request.Get("gdk_params[" + name + "]"), out value) ? value : 0;
        }

        #endregion

        #region Bonuses

        /// <summary>
        /// A "level_up" push is the server's level-up: the player is at the start of the pushed
        /// level (the xp init's levels give it) and is paid its reward, as the push tells the client.
        /// </summary>
        public void LevelUp(JsonObject push)
        {
            if (push == null || (string)push["event"] != "level_up")
            {
                return;
            }
            lock (_state)
            {
                foreach (JsonObject level in (JsonArray)_data.LoadObject("init")["levels"])
                {
                    if (ServerState.ToLong(level["number"]) == ServerState.ToLong(push["level"]))
                    {
                        _state.User["xp"] = ServerState.ToLong(level["xp"]);
                    }
                }
                _state.User["level"] = ServerState.ToLong(push["level"]);
                _state.Balance += ServerState.ToLong(push["reward"]);
                _state.Record("level up: " + push["level"] + " +" + push["reward"]);
            }
        }

        private ServerReply CollectBonuses(ServerRequest request)
        {
            var types = request.GetList("bonus_type");
            foreach (var type in types)
            {
                var bonus = FindBonus(type);
                if (bonus == null)
                {
                    return Error(BonusOfTheGivenTypeDoesntExist, "Bonus of the given type doesn't exist: " + type);
                }
                var id = (int)ServerState.ToLong(bonus["id"]);
                var prize = WonPrize(bonus);
                var amount = prize == null ? ServerState.ToLong(bonus["amount"]) : PrizeValue(prize);
                if (IsWaiting(id) || amount == 0)
                {
                    return Error(ChangesCantBeApplied, "Bonus " + type + " is not ready to collect");
                }
                _state.Balance += amount;
                bonus["collected_amount"] = amount;
                var interval = (int)ServerState.ToLong(bonus["recurrence_interval"]);
                _bonusReadyAt[id] = DateTime.UtcNow.AddSeconds(interval);
                if (interval == 0)
                {
                    // A one-off bonus is paid once: nothing is left to collect.
                    bonus["amount"] = 0;
                }
                _state.Record("bonus collected: " + type + " +" + amount);
            }
            var rendered = RenderBonuses(types);
            foreach (JsonObject copy in rendered)
            {
                var prize = WonPrize(FindBonus((string)copy["type"]));
                if (prize != null)
                {
                    copy["collected_prizes"] = new JsonArray(prize.DeepClone());
                }
            }
            return Ok(new JsonObject { ["user"] = _state.UserCopy(), ["bonuses"] = rendered });
        }

        /// <summary>
        /// The prize a reward bonus (one with "prizes") pays: the one at "won_prize", else the first.
        /// </summary>
        private static JsonObject WonPrize(JsonObject bonus)
        {
            var prizes = bonus["prizes"] as JsonArray;
            if (prizes == null || prizes.Count == 0)
            {
                return null;
            }
            var index = (int)ServerState.ToLong(bonus["won_prize"]);
            return (JsonObject)prizes[index < prizes.Count ? index : 0];
        }

        /// <summary>
        /// Coins pay their multiplied value; a vault prize holds it in its "value" object.
        /// </summary>
        private static long PrizeValue(JsonObject prize)
        {
            var vault = prize["value"] as JsonObject;
            return ServerState.ToLong(vault != null ? vault["multiplied_value"] : prize["multiplied_value"]);
        }

        private ServerReply BonusesStatus(ServerRequest request)
        {
            return Ok(new JsonObject { ["bonuses"] = RenderBonuses(BonusTypes(request)) });
        }

        /// <summary>
        /// No "bonus_types" means every bonus; an empty one means none.
        /// </summary>
        private static List<string> BonusTypes(ServerRequest request)
        {
            return request.GetAll("bonus_types").Count > 0 ? request.GetList("bonus_types") : null;
        }

        private JsonObject FindBonus(string type)
        {
            foreach (JsonObject bonus in _state.Bonuses)
            {
                if ((string)bonus["type"] == type)
                {
                    return bonus;
                }
            }
            return null;
        }

        private bool IsWaiting(int bonusId)
        {
            DateTime readyAt;
            return _bonusReadyAt.TryGetValue(bonusId, out readyAt) && readyAt > DateTime.UtcNow;
        }

        /// <summary>
        /// A collected bonus shows "collected" and the seconds left until it comes again.
        /// </summary>
        private JsonArray RenderBonuses(List<string> types)
        {
            var result = new JsonArray();
            foreach (JsonObject bonus in _state.Bonuses)
            {
                if (types != null && !types.Contains((string)bonus["type"]))
                {
                    continue;
                }
                var copy = (JsonObject)bonus.DeepClone();
                copy.Remove("won_prize");
                var id = (int)ServerState.ToLong(bonus["id"]);
                var waiting = IsWaiting(id);
                copy["collected"] = waiting;
                copy["time_left"] = waiting ? (int)Math.Ceiling((_bonusReadyAt[id] - DateTime.UtcNow).TotalSeconds) : 0;
                result.Add(copy);
            }
            return result;
        }

        #endregion

        #region Jackpots

        private void AddJackpots(JsonObject reply)
        {
            reply["jackpots"] = _data.LoadObject("jackpots")["jackpots"].DeepClone();
            reply["jackpot_data_timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        private ServerReply LoadJackpots(ServerRequest request)
        {
            var reply = new JsonObject();
            AddJackpots(reply);
            return Ok(reply);
        }

        /// <summary>
        /// A win the game reports is kept uncollected until /api/jackpots/collect.
        /// </summary>
        private ServerReply JackpotWin(ServerRequest request)
        {
            var win = _gameJackpots.InGameWin(request.GetInt("game_id", -1), request.GetInt("gdk_params[tier_position]", 0), request.Get("gdk_params[gdk_session_id]"), ref _nextJackpotWinId);
            if (win == null)
            {
                return Error(SomeParamRequired, "No in-game jackpot of the game at that tier");
            }
            var reply = new JsonObject { ["user"] = _state.UserCopy(), ["jackpots_wins"] = new JsonArray(win.DeepClone()) };
            AddJackpots(reply);
            return Ok(reply);
        }

        private ServerReply CollectJackpotWin(ServerRequest request)
        {
            var id = request.GetInt("uncollected_win_id", -1);
            foreach (JsonObject win in _state.JackpotWins)
            {
                if (ServerState.ToLong(win["win_id"]) == id && !(bool)win["collected"])
                {
                    var value = ServerState.ToLong(win["value"]);
                    win["collected"] = true;
                    _state.Balance += value;
                    _state.Record("jackpot collected: " + id + " +" + value);
                    return Ok(new JsonObject { ["user"] = _state.UserCopy(), ["collected_coins"] = value });
                }
            }
            return Error(UncollectedJackpotWinWithGivenIdDoesntExist, "Uncollected jackpot win with given id doesn't exist");
        }

        #endregion

        #region Payments: a catalogue; the billing stand-in's paid receipts credited once

        /// <summary>
        /// What the billing stand-in (UnityEngine.Purchasing) signs the receipt of a purchase a
        /// test made paid with.
        /// </summary>
        private const string StandInSignature = "stand-in-billing";

        private ServerReply CreatePayment(ServerRequest request)
        {
            var payment = Verify(request);
            if (payment == null)
            {
                _state.Record("payment refused: product " + request.Get("product_id"));
                return Ok(new JsonObject { ["payment"] = PaymentRefusal() });
            }
            return PaymentReply(new JsonObject { ["user"] = _state.UserCopy(), ["payment"] = payment });
        }

        private ServerReply ProcessUnconsumedPayments(ServerRequest request)
        {
            var payment = Verify(request);
            if (payment == null)
            {
                _state.Record("unconsumed payment refused: product " + request.Get("product_id"));
                return Ok(new JsonObject { ["payments"] = new JsonArray(new JsonObject { ["payment"] = PaymentRefusal() }) });
            }
            return PaymentReply(new JsonObject { ["user"] = _state.UserCopy(), ["payments"] = new JsonArray(payment) });
        }

        /// <summary>
        /// While the setting lose_payment_replies is on, a payment is made but its reply is lost
        /// (an internal server error reaches the client).
        /// </summary>
        private ServerReply PaymentReply(JsonObject body)
        {
            return _state.SettingFlag("lose_payment_replies") ? new ServerReply(new JsonObject(), 500) : Ok(body);
        }

        /// <summary>
        /// A receipt the billing stand-in signed, for a product of the catalogue or the piggy
        /// bank, adds the product's coins to the balance the first time its transaction comes;
        /// again, it is answered as awarded before (transaction_was). Any other receipt gets null.
        /// </summary>
        private JsonObject Verify(ServerRequest request)
        {
            var transactionId = request.Get("transaction_id");
            var product = FindProduct(request.Get("product_id"));
            var receipt = request.Get("receipt_data");
            if (product == null || string.IsNullOrEmpty(transactionId)
                || request.Get("receipt_signature") != StandInSignature || receipt == null || !receipt.Contains(transactionId))
            {
                return null;
            }
            var amount = ServerState.ToLong(product["game_amount"]);
            var awarded = _state.Payments.Contains(transactionId);
            if (!awarded)
            {
                _state.Payments.Add(transactionId);
                _state.Balance += amount;
                _state.Record("payment: " + transactionId + " product " + product["product_id"] + " +" + amount);
            }
            return new JsonObject
            {
                ["amount"] = amount,
                ["currency"] = "coins",
                ["transaction_id"] = transactionId,
                ["product_id"] = product["product_id"].DeepClone(),
                ["transaction_was"] = awarded
            };
        }

        private JsonObject FindProduct(string productId)
        {
            var piggyBank = (JsonObject)_data.LoadObject("init")["piggy_bank"];
            foreach (var catalog in new[] { _data.LoadObject("catalog")["catalog"], piggyBank == null ? null : piggyBank["catalog"] })
            {
                foreach (JsonObject product in catalog == null ? new JsonArray() : (JsonArray)catalog["products"])
                {
                    if ((string)product["product_id"] == productId)
                    {
                        return product;
                    }
                }
            }
            return null;
        }

        private static JsonObject PaymentRefusal()
        {
            return new JsonObject
            {
                ["code"] = TransactionVerificationFailed,
                ["message"] = "The stand-in server verifies no such transaction"
            };
        }

        #endregion

        #region CRM, rewards, GDPR, age

        private ServerReply LogCrmAction(ServerRequest request)
        {
            _state.Record("crm action: " + request.Get("event_type") + " offer " + request.Get("offer_id") + " token " + request.Get("token"));
            return Ok(new JsonObject { ["user"] = _state.UserCopy() });
        }

        private ServerReply TriggerPromotion(ServerRequest request)
        {
            _state.Record("promotion: " + request.Get("promotion_code"));
            return Ok(new JsonObject { ["user"] = _state.UserCopy() });
        }

        private ServerReply ListRewards(ServerRequest request)
        {
            var sources = request.GetList("source_types");
            var result = new JsonArray();
            foreach (JsonObject reward in _state.UncollectedRewards)
            {
                if (sources.Count == 0 || sources.Contains((string)reward["source"]))
                {
                    result.Add(reward.DeepClone());
                }
            }
            return Ok(new JsonObject { ["uncollected_rewards"] = result });
        }

        /// <summary>
        /// Coin rewards add their value to the balance; every collected reward leaves the list.
        /// </summary>
        private ServerReply CollectRewards(ServerRequest request)
        {
            var ids = request.GetList("uncollected_reward_ids");
            var collected = new JsonArray();
            for (int i = _state.UncollectedRewards.Count - 1; i >= 0; i--)
            {
                var reward = (JsonObject)_state.UncollectedRewards[i];
                if (!ids.Contains(ServerState.ToLong(reward["uncollected_reward_id"]).ToString()))
                {
                    continue;
                }
                var item = (JsonObject)reward["item"];
                if ((string)item["type"] == "coins" && item["value"] != null)
                {
                    _state.Balance += ServerState.ToLong(item["value"]);
                }
                collected.Add(new JsonObject { ["id"] = ServerState.ToLong(reward["uncollected_reward_id"]) });
                _state.UncollectedRewards.RemoveAt(i);
                _state.Record("reward collected: " + reward.ToJsonString());
            }
            return Ok(new JsonObject { ["collected_rewards"] = collected, ["user"] = _state.UserCopy() });
        }

        /// <summary>
        /// The setting "gdpr_consent_required" asks for consent until the consent form records it;
        /// "gdpr_check_fails" answers the check with a 503, as a backend that is down.
        /// </summary>
        private ServerReply ConsentStatus(ServerRequest request)
        {
            if (_state.SettingFlag("gdpr_check_fails"))
            {
                return new ServerReply(new JsonObject { ["error"] = "consent check unavailable" }, 503);
            }
            var status = _data.LoadObject("gdpr");
            if (_state.SettingFlag("gdpr_consent_required"))
            {
                status["consent_required"] = true;
            }
            return Ok(status);
        }

        /// <summary>
        /// The consent form (gdpr.json's consent_form_url): the browser opens it with a GET and
        /// posts the player's agreement to it, which records the consent.
        /// </summary>
        private ServerReply ConsentForm(ServerRequest request)
        {
            if (request.Method == "POST")
            {
                _state.Settings["gdpr_consent_required"] = false;
                _state.Record("gdpr consent given on the consent form");
            }
            return Ok(new JsonObject { ["consent_required"] = _state.SettingFlag("gdpr_consent_required") });
        }

        private ServerReply ValidateAge(ServerRequest request)
        {
            var settings = (JsonObject)_data.LoadObject("init")["settings"];
            var ageValidation = settings["age_validation"] as JsonObject;
            var minimum = ageValidation != null && ageValidation["minimum_age"] != null ? (int)ServerState.ToLong(ageValidation["minimum_age"]) : 18;
            var age = request.GetInt("age", 0);
            _state.Record("age validated: " + age);
            if (age >= minimum)
            {
                return Ok(new JsonObject { ["status"] = "valid" });
            }
            return Ok(new JsonObject
            {
                ["status"] = "blocked",
                ["unblock_by"] = DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeSeconds()
            });
        }

        #endregion

        #region Replies

        // A mobile payload answered with the user and, for a link's campaign that data/promotions.json holds, its
        // promotion's CRM offer.
        private ServerReply MobilePayload(ServerRequest request)
        {
            var reply = new JsonObject { ["user"] = _state.UserCopy() };
            var campaign = request.Get("payload[campaign]");
            var promotions = _data.LoadObject("promotions");
            if (campaign != null && promotions.ContainsKey(campaign))
            {
                reply["crm"] = promotions[campaign].DeepClone();
            }
            return Reported(request, reply);
        }

        private ServerReply Reported(ServerRequest request, JsonObject body)
        {
            var parts = new List<string>();
            foreach (var pair in request.Params)
            {
                if (pair.Key != "api_token")
                {
                    parts.Add(pair.Key + "=" + string.Join("|", pair.Value));
                }
            }
            _state.Record(request.Path + " " + string.Join(" ", parts));
            return Ok(body);
        }

        private static ServerReply Ok(JsonObject body)
        {
            return new ServerReply(body);
        }

        /// <summary>
        /// The client raises an AtlasException from these two headers.
        /// </summary>
        private static ServerReply Error(int code, string message)
        {
            var reply = new ServerReply(new JsonObject());
            reply.Headers["PM_ERROR_CODE"] = code.ToString();
            reply.Headers["PM_ERROR_MESSAGE"] = message;
            return reply;
        }

        #endregion
    }
}
