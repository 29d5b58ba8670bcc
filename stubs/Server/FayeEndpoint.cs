// Stands in for the game's server's Faye push endpoint: Bayeux 1.0 over long-polling (handshake, connect, subscribe, unsubscribe, disconnect, publish).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace StandIn.Server
{
    /// <summary>
    /// Each POST carries one message or an array of them and is answered with an array. A connect
    /// is held until a message arrives for the client or the advised timeout passes (the first
    /// connect after a handshake is answered at once); a newer connect from the same client
    /// releases the one held. Messages are queued per client, so none is lost between connects.
    /// </summary>
    public class FayeEndpoint
    {
        public const string Path = "/faye";

        private class Client
        {
            public string Id;
            public readonly List<string> Subscriptions = new List<string>();
            public readonly Queue<JsonObject> Pending = new Queue<JsonObject>();
            public TaskCompletionSource<bool> Waiter;
            public bool Connected;
            public DateTime LastSeen = DateTime.UtcNow;
        }

        private readonly Dictionary<string, Client> _clients = new Dictionary<string, Client>();
        private readonly ServerState _state;
        private int _nextMessageId;

        public FayeEndpoint(ServerState state)
        {
            _state = state;
        }

        private int TimeoutMs
        {
            get
            {
                lock (_state)
                {
                    var value = _state.Settings["faye_timeout_ms"];
                    return value != null ? (int)ServerState.ToLong(value) : 20000;
                }
            }
        }

        public async Task<ServerReply> Handle(ServerRequest request)
        {
            var messages = new List<JsonObject>();
            var json = request.Json;
            if (json == null && request.Get("message") != null)
            {
                // Bayeux also allows the messages as a "message" form or query parameter.
                json = JsonNode.Parse(request.Get("message"));
            }
            if (json is JsonArray)
            {
                foreach (var item in (JsonArray)json)
                {
                    if (item is JsonObject)
                    {
                        messages.Add((JsonObject)item);
                    }
                }
            }
            else if (json is JsonObject)
            {
                messages.Add((JsonObject)json);
            }

            var replies = new JsonArray();
            JsonObject connect = null;
            foreach (var message in messages)
            {
                if ((string)message["channel"] == "/meta/connect")
                {
                    connect = message;
                    continue;
                }
                replies.Add(Answer(message));
            }
            if (connect != null)
            {
                foreach (var reply in await Connect(connect))
                {
                    replies.Add(reply);
                }
            }
            return new ServerReply(replies);
        }

        /// <summary>
        /// Delivers data on a channel to every client subscribed to it; returns how many got it.
        /// </summary>
        public int Push(string channel, JsonNode data)
        {
            var delivered = 0;
            var timeout = TimeoutMs;
            lock (_clients)
            {
                ForgetSilentClients(timeout);
                foreach (var client in _clients.Values)
                {
                    if (!Matches(client.Subscriptions, channel))
                    {
                        continue;
                    }
                    client.Pending.Enqueue(new JsonObject
                    {
                        ["channel"] = channel,
                        ["data"] = data == null ? null : data.DeepClone(),
                        ["id"] = "push-" + (++_nextMessageId)
                    });
                    Wake(client);
                    delivered++;
                }
            }
            return delivered;
        }

        public JsonArray Describe()
        {
            var result = new JsonArray();
            lock (_clients)
            {
                foreach (var client in _clients.Values)
                {
                    var subscriptions = new JsonArray();
                    foreach (var subscription in client.Subscriptions)
                    {
                        subscriptions.Add(subscription);
                    }
                    result.Add(new JsonObject
                    {
                        ["clientId"] = client.Id,
                        ["subscriptions"] = subscriptions,
                        ["pending"] = client.Pending.Count
                    });
                }
            }
            return result;
        }

        private JsonObject Answer(JsonObject message)
        {
            var channel = (string)message["channel"] ?? string.Empty;
            var reply = new JsonObject { ["channel"] = channel };
            if (message["id"] != null)
            {
                reply["id"] = message["id"].DeepClone();
            }

            if (channel == "/meta/handshake")
            {
                // This stub accepts a handshake without checking its version or
                // supportedConnectionTypes fields, whereas the Faye server refuses a handshake
                // that lacks either one with a 402 parameter-missing error.
                var client = new Client { Id = Guid.NewGuid().ToString("N") };
                lock (_clients)
                {
                    _clients[client.Id] = client;
                }
                reply["version"] = "1.0";
                reply["supportedConnectionTypes"] = new JsonArray("long-polling");
                reply["clientId"] = client.Id;
                reply["successful"] = true;
                reply["advice"] = Advice(TimeoutMs);
                _state.Record("faye handshake: " + client.Id);
                return reply;
            }

            var clientId = (string)message["clientId"];
            Client known;
            lock (_clients)
            {
                if (_clients.TryGetValue(clientId ?? string.Empty, out known))
                {
                    known.LastSeen = DateTime.UtcNow;
                }
            }
            reply["clientId"] = clientId;
            if (known == null)
            {
                return Refuse(reply, "401::Unknown client");
            }

            switch (channel)
            {
                case "/meta/subscribe":
                case "/meta/unsubscribe":
                    // Only a single channel name is read here, whereas the Faye server also
                    // accepts an array of channels in the subscription field. The check below only
                    // requires a leading slash, so "/meta/..." channels can be subscribed in this
                    // stub; the Faye server refuses those as forbidden.
                    var subscription = (string)message["subscription"];
                    reply["subscription"] = subscription;
                    if (string.IsNullOrEmpty(subscription) || !subscription.StartsWith("/"))
                    {
                        return Refuse(reply, "405:" + subscription + ":Invalid channel");
                    }
                    lock (_clients)
                    {
                        known.Subscriptions.Remove(subscription);
                        if (channel == "/meta/subscribe")
                        {
                            known.Subscriptions.Add(subscription);
                        }
                    }
                    _state.Record("faye " + channel.Substring(6) + ": " + subscription);
                    reply["successful"] = true;
                    return reply;

                case "/meta/disconnect":
                    lock (_clients)
                    {
                        _clients.Remove(known.Id);
                        Wake(known);
                    }
                    reply["successful"] = true;
                    return reply;

                default:
                    if (channel.StartsWith("/meta/"))
                    {
                        return Refuse(reply, "404:" + channel + ":Unknown meta channel");
                    }
                    // A publish from the client goes to the other subscribers ("/service/" ones
                    // to nobody).
                    if (!channel.StartsWith("/service/"))
                    {
                        Push(channel, message["data"]);
                    }
                    reply["successful"] = true;
                    return reply;
            }
        }

        private async Task<List<JsonObject>> Connect(JsonObject message)
        {
            var reply = new JsonObject { ["channel"] = "/meta/connect" };
            if (message["id"] != null)
            {
                reply["id"] = message["id"].DeepClone();
            }
            var clientId = (string)message["clientId"];
            reply["clientId"] = clientId;
            var result = new List<JsonObject>();
            var timeout = TimeoutMs;

            Client client;
            Task wait = null;
            lock (_clients)
            {
                _clients.TryGetValue(clientId ?? string.Empty, out client);
                if (client != null)
                {
                    client.LastSeen = DateTime.UtcNow;
                    // A connect already held for this client is answered now.
                    Wake(client);
                    if (client.Connected && client.Pending.Count == 0)
                    {
                        client.Waiter = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                        wait = client.Waiter.Task;
                    }
                    client.Connected = true;
                }
            }
            if (client == null)
            {
                result.Add(Refuse(reply, "401::Unknown client"));
                return result;
            }

            if (wait != null)
            {
                await Task.WhenAny(wait, Task.Delay(timeout));
            }

            lock (_clients)
            {
                if (!_clients.ContainsKey(client.Id))
                {
                    result.Add(Refuse(reply, "401::Client disconnected"));
                    return result;
                }
                reply["successful"] = true;
                reply["advice"] = Advice(timeout);
                result.Add(reply);
                while (client.Pending.Count > 0)
                {
                    result.Add(client.Pending.Dequeue());
                }
            }
            return result;
        }

        /// <summary>
        /// A client that has sent nothing for two connect timeouts (and ten seconds) is gone: it
        /// gets no more messages.
        /// </summary>
        private void ForgetSilentClients(int timeout)
        {
            var limit = DateTime.UtcNow.AddMilliseconds(-2.0 * timeout).AddSeconds(-10);
            var silent = new List<string>();
            foreach (var client in _clients.Values)
            {
                if (client.LastSeen < limit)
                {
                    silent.Add(client.Id);
                }
            }
            foreach (var id in silent)
            {
                _clients.Remove(id);
            }
        }

        private static void Wake(Client client)
        {
            var waiter = client.Waiter;
            client.Waiter = null;
            if (waiter != null)
            {
                waiter.TrySetResult(true);
            }
        }

        private static JsonObject Advice(int timeout)
        {
            return new JsonObject { ["reconnect"] = "retry", ["interval"] = 0, ["timeout"] = timeout };
        }

        private static JsonObject Refuse(JsonObject reply, string error)
        {
            reply["successful"] = false;
            reply["error"] = error;
            reply["advice"] = new JsonObject { ["reconnect"] = "handshake", ["interval"] = 0 };
            return reply;
        }

        /// <summary>
        /// "/a/*" matches one more segment, "/a/**" any number.
        /// </summary>
        private static bool Matches(List<string> subscriptions, string channel)
        {
            foreach (var subscription in subscriptions)
            {
                if (subscription == channel)
                {
                    return true;
                }
                if (subscription.EndsWith("/**") && channel.StartsWith(subscription.Substring(0, subscription.Length - 2)))
                {
                    return true;
                }
                if (subscription.EndsWith("/*"))
                {
                    var prefix = subscription.Substring(0, subscription.Length - 1);
                    if (channel.StartsWith(prefix) && channel.IndexOf('/', prefix.Length) < 0 && channel.Length > prefix.Length)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
