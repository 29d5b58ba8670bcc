// Stands in for the game's server ("Atlas"): listens on 127.0.0.1 and passes each request to the Atlas calls, the collectables calls, the Faye endpoint or the debug calls.
using System;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace StandIn.Server
{
    /// <summary>
    /// Besides what the client calls, it answers three calls for tests and tries:
    /// POST /debug/push {channel, data} or {channel, push: NAME} (data/pushes/NAME.json) sends a
    /// Faye message, the channel defaulting to the client channel that init lists, and answers
    /// {delivered: n}; POST /debug/settings {...} changes data/server.json's settings while it runs
    /// (refuse_install, install_refusal, version, account_status, gdpr_consent_required,
    /// faye_timeout_ms); GET /debug/state shows the state.
    /// </summary>
    public class StandInServer
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly DataFiles _data;
        private readonly AtlasApi _atlas;
        private readonly CollectablesApi _collectables;
        private readonly BundlesApi _bundles;
        private readonly CrmApi _crm;
        private readonly FayeEndpoint _faye;

        public StandInServer(int port, string dataDirectory)
        {
            BaseUrl = "http://127.0.0.1:" + port;
            _data = new DataFiles(dataDirectory, BaseUrl);
            State = new ServerState(_data);
            _atlas = new AtlasApi(State, _data);
            _collectables = new CollectablesApi(State, _data);
            _bundles = new BundlesApi(_data);
            _crm = new CrmApi(_data, dataDirectory, State);
            _faye = new FayeEndpoint(State);
            _listener.Prefixes.Add(BaseUrl + "/");
            // The same port by name, so a host written as localhost is answered too.
            _listener.Prefixes.Add("http://localhost:" + port + "/");
        }

        public string BaseUrl { get; private set; }
        public ServerState State { get; private set; }

        public FayeEndpoint Faye
        {
            get { return _faye; }
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Listen);
        }

        public void Stop()
        {
            _listener.Close();
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // Closed.
                    return;
                }
                // Each request on its own, so a held Faye connect blocks nothing else.
                var unused = Task.Run(() => Serve(context));
            }
        }

        private async Task Serve(HttpListenerContext context)
        {
            ServerReply reply;
            ServerRequest request = null;
            try
            {
                request = ServerRequest.Read(context.Request);
                reply = await Route(request);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Error serving {0}: {1}", context.Request.Url, e);
                reply = new ServerReply(new JsonObject { ["error"] = e.Message }, 500);
            }

            if (request != null && !(request.Path == FayeEndpoint.Path && request.Body.Contains("/meta/connect")))
            {
                Console.WriteLine("{0} {1} -> {2}{3}", request.Method, request.Path, reply.Status,
                    reply.Headers.ContainsKey("PM_ERROR_CODE") ? " error " + reply.Headers["PM_ERROR_CODE"] : string.Empty);
            }

            try
            {
                var response = context.Response;
                response.StatusCode = reply.Status;
                response.ContentType = reply.Bytes != null ? "application/octet-stream" : "application/json; charset=utf-8";
                foreach (var header in reply.Headers)
                {
                    response.Headers[header.Key] = header.Value;
                }
                var bytes = reply.Bytes ?? Encoding.UTF8.GetBytes(reply.Body == null ? "{}" : reply.Body.ToJsonString());
                response.ContentLength64 = bytes.Length;
                await response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        private async Task<ServerReply> Route(ServerRequest request)
        {
            if (request.Path == FayeEndpoint.Path)
            {
                return await _faye.Handle(request);
            }
            if (request.Path == CrmApi.ActionPath)
            {
                _crm.PayOffer(request);
            }
            if (_atlas.Handles(request.Path))
            {
                return _atlas.Handle(request);
            }
            if (_collectables.Handles(request.Path))
            {
                return _collectables.Handle(request);
            }
            if (_bundles.Handles(request.Path))
            {
                return _bundles.Handle(request);
            }
            if (_crm.Handles(request.Path))
            {
                return _crm.Handle(request);
            }
            switch (request.Path)
            {
                case "/debug/push":
                    return DebugPush(request);
                case "/debug/settings":
                    return DebugSettings(request);
                case "/debug/state":
                    JsonObject state;
                    lock (State)
                    {
                        state = State.Describe();
                    }
                    state["faye_clients"] = _faye.Describe();
                    return new ServerReply(state);
                default:
                    return ServerReply.NotFound(request.Path);
            }
        }

        private ServerReply DebugPush(ServerRequest request)
        {
            var body = request.Json as JsonObject ?? new JsonObject();
            var channel = (string)body["channel"];
            if (string.IsNullOrEmpty(channel))
            {
                var faye = (JsonObject)_data.LoadObject("init")["settings"]["faye"];
                channel = (string)faye["client_channel"];
            }
            var data = body["data"];
            if (data == null && body["push"] != null)
            {
                data = _data.Load("pushes/" + (string)body["push"]);
            }
            GiveTriggeredBox(data as JsonObject);
            GrantPushedBonuses(data as JsonObject);
            _atlas.LevelUp(data as JsonObject);
            var delivered = _faye.Push(channel, data);
            State.Record("debug push on " + channel + " to " + delivered + " client(s)");
            return new ServerReply(new JsonObject { ["channel"] = channel, ["delivered"] = delivered });
        }

        /// <summary>
        /// A "box_triggered" push also gives the player the box, so the client can open it.
        /// </summary>
        private void GiveTriggeredBox(JsonObject data)
        {
            if (data == null || (string)data["event"] != "box_triggered")
            {
                return;
            }
            lock (State)
            {
                var status = State.FindAlbumStatus((int)ServerState.ToLong(data["album_id"]));
                if (status != null)
                {
                    var boxes = (JsonObject)status["unopened_boxes"];
                    var tier = ServerState.ToLong(data["tier_id"]).ToString();
                    boxes[tier] = (boxes.ContainsKey(tier) ? ServerState.ToLong(boxes[tier]) : 0) + 1;
                }
            }
        }

        /// <summary>
        /// A "bonuses_updated" push also grants the bonuses it carries: the player's bonus of each
        /// type takes the pushed amount, which a collect then pays.
        /// </summary>
        private void GrantPushedBonuses(JsonObject data)
        {
            if (data == null || (string)data["event"] != "bonuses_updated")
            {
                return;
            }
            lock (State)
            {
                foreach (JsonObject pushed in (JsonArray)data["bonuses"])
                {
                    foreach (JsonObject bonus in State.Bonuses)
                    {
                        if ((string)bonus["type"] == (string)pushed["type"] && pushed["amount"] != null)
                        {
                            bonus["amount"] = pushed["amount"].DeepClone();
                        }
                    }
                }
            }
        }

        private ServerReply DebugSettings(ServerRequest request)
        {
            lock (State)
            {
                var body = request.Json as JsonObject;
                if (body != null)
                {
                    foreach (var pair in body)
                    {
                        State.Settings[pair.Key] = pair.Value == null ? null : pair.Value.DeepClone();
                    }
                }
                return new ServerReply(State.Settings.DeepClone());
            }
        }
    }
}
