/*
 * Tests the LiveOps websocket client against a local push server. The constructor picks a free
 * loopback port, starts PushServer on it, points BaseDeferredCall at a MainThread scheduler and
 * builds and initialises the client. Each test calls the client, waits on the returned promise
 * with Settle, sends frames with Publish or Broadcast, and uses Take to wait for what subscribers
 * or the server's queue of non-JSON text collect. PushServer runs one accept thread plus one
 * receive thread per socket; its lists share the lock on _sockets, and each send holds a lock on
 * its socket.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.WebSockets;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Async.Impl;
using SelneTia.CyleBex.Core.Policies.Reconnect;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Websocket;
using SelneTia.CyleBex.Integration.LiveOps.Websocket;
using SelneTia.CyleBex.Integration.Websocket;
using Xunit;

namespace SelneTia.Tests.Infrastructure
{
    /// <summary>
    /// The LiveOps websocket client, built as the program builds it, against a WebSocketSharp
    /// server on 127.0.0.1 that answers handshakes and subscriptions like the push service.
    /// </summary>
    // BaseDeferredCall's scheduler is static, and CoreTechContext.Init (Backend tests) sets it too.
    [Collection("Engine")]
    public class WebsocketClientTests : IDisposable
    {
        /// <summary>
        /// Bounds every Take and Settle, so a lost message or an unsettled promise fails the test
        /// after 10 seconds instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
        private readonly PushServer _server;
        private readonly MainThread _mainThread = new MainThread();
        /// <summary>
        /// Filled by PushServer with each text frame from the client that does not start with "{",
        /// such as the answer to a ping.
        /// </summary>
        private readonly BlockingCollection<string> _fromClient = new BlockingCollection<string>();
        private readonly IWebsocketClient _client;
        private readonly string _url;

        public WebsocketClientTests()
        {
            // Binding port 0 lets the OS choose a free loopback port; the probe is stopped at once
            // so HttpListener can bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener needs the prefix to end in "/"; the client's URL below has no trailing
            // slash.
            _server = new PushServer("http://127.0.0.1:" + port + "/push/", _fromClient);

            // Deferred calls then run on this test's MainThread; it is set before the client is
            // built because the scheduler is static and other tests in the collection set it too.
            BaseDeferredCall.Initialise(_mainThread);
            _client = new LiveOpsWebsocketFactory(new DeferredCallFactory(), _mainThread).Create();
            _url = "http://127.0.0.1:" + port + "/push";
            _client.Initialise(_url);
        }

        public void Dispose()
        {
            // The client goes first, while server and scheduler still run; the scheduler goes
            // last, and SubmitAction ignores anything queued after that.
            _client.Dispose();
            _server.Dispose();
            _mainThread.Dispose();
        }

        [Fact]
        public void RoutesChannelMessagesToTheirSubscribersAndAnswersPings()
        {
            var alpha = new BlockingCollection<int>();
            var beta = new BlockingCollection<int>();
            // Settling each subscription waits for the server's acknowledgement, so both channels
            // are subscribed before anything is published.
            Settle(_client.SubscribeTo("alpha", data => alpha.Add(data["n"].Int32Value)));
            Settle(_client.SubscribeTo("beta", data => beta.Add(data["n"].Int32Value)));
            Assert.True(_client.Connected);

            // "gamma" has no subscriber; if its frame reached either handler, Take would give 0
            // and fail.
            Publish("gamma", 0);
            Publish("beta", 2);
            Publish("alpha", 1);
            Assert.Equal(1, Take(alpha));
            Assert.Equal(2, Take(beta));

            // Only "#7" is expected back as the first non-JSON text, so "hello" gets no answer
            // ahead of it.
            _server.Broadcast("hello");
            _server.Broadcast("#7");
            Assert.Equal("#7", Take(_fromClient));

            // Beta's 4 is published after alpha's 3, so by the time 4 is taken, alpha's frame has
            // already arrived and Assert.Empty can check it was dropped.
            Settle(_client.UnsubscribeFrom("alpha"));
            Publish("alpha", 3);
            Publish("beta", 4);
            Assert.Equal(4, Take(beta));
            Assert.Empty(alpha);
        }

        [Fact]
        public void RefusedOrUnansweredSubscriptionsFailAndGetNoMessages()
        {
            var received = new BlockingCollection<string>();
            // 500 ms lets the "silent" subscription fail well within Wait.
            _client.RequestTimeout = TimeSpan.FromMilliseconds(500);
            Settle(_client.SubscribeTo("beta", data => received.Add("beta")));

            // The server answers "denied" with an error named "Forbidden", which the client gives
            // back as a WebsocketException with that Name.
            var refused = Settle(_client.SubscribeTo("denied", data => received.Add("denied")));
            Assert.Equal("Forbidden", Assert.IsType<WebsocketException>(refused).Name);
            Assert.IsType<TimeoutException>(Settle(_client.SubscribeTo("silent", data => received.Add("silent"))));

            // Beta is published last; taking it and then finding the queue empty shows neither
            // failed channel got its message.
            Publish("denied", 1);
            Publish("silent", 1);
            Publish("beta", 1);
            Assert.Equal("beta", Take(received));
            Assert.Empty(received);
        }

        [Fact]
        public void ASubscriptionWhoseConnectionsHandshakeIsUnansweredFails()
        {
            // With no handshake answer the subscription cannot be sent, so it fails on the request
            // timeout and the client never counts as connected.
            _server.SilentHandshakes = true;
            _client.RequestTimeout = TimeSpan.FromMilliseconds(500);
            Assert.IsType<TimeoutException>(Settle(_client.SubscribeTo("beta", data => { })));
            Assert.False(_client.Connected);
        }

        [Fact]
        public void AConnectionClosedWhileRetryingAndOpenedAgainReconnectsAfterItsNextDrop()
        {
            var events = new BlockingCollection<string>();
            var connection = new WebsocketConnectionFactory(new DeferredCallFactory()).Create(_url);
            connection.OnClose += () => events.Add("closed");
            connection.OnRecover += () => events.Add("recovered");
            // Close runs on the thread pool and, on a socket already closed, only logs this.
            connection.OnLog += (level, message) =>
            {
                if (message.Contains("already been closed")) events.Add("close ran");
            };
            try
            {
                // The first outage's retry waits an hour, so Close lands while it is pending.
                connection.BackOffStrategy = new UniformEscalationStrategy(TimeSpan.FromHours(1));
                // Null from Settle means Open resolved.
                Assert.Null(Settle(connection.Open()));
                // Aborting without a close handshake makes the connection see an outage and raise
                // OnClose.
                _server.Drop();
                Assert.Equal("closed", Take(events));
                connection.Close();
                // Waiting for the log line shows Close has run while the hour-long retry is still
                // pending.
                Assert.Equal("close ran", Take(events));

                // Without a back-off strategy the retry after the next drop is not held back, so
                // "recovered" arrives within Wait.
                connection.BackOffStrategy = null;
                Assert.Null(Settle(connection.Open()));
                _server.Drop();
                Assert.Equal("closed", Take(events));
                Assert.Equal("recovered", Take(events));
            }
            finally
            {
                connection.Dispose();
            }
        }

        private void Publish(string channel, int n)
        {
            // Builds a #publish event whose data carries the channel and an inner data object
            // {"n": n}, the value the subscribers read.
            _server.Broadcast("{\"event\":\"#publish\",\"data\":{\"channel\":\"" + channel + "\",\"data\":{\"n\":" + n + "}}}");
        }

        private static T Take<T>(BlockingCollection<T> items)
        {
            T item;
            Assert.True(items.TryTake(out item, Wait), "nothing arrived");
            return item;
        }

        /// <summary>
        /// Waits for the promise; gives its failure, or null when it resolved.
        /// </summary>
        private static Exception Settle(IPromise promise)
        {
            var done = new BlockingCollection<Exception>();
            // A failure with no exception is replaced by a plain Exception, so null from Settle
            // only ever means the promise resolved.
            promise.Then(() => done.Add(null)).Fail(e => done.Add(e ?? new Exception()));
            Exception error;
            Assert.True(done.TryTake(out error, Wait), "promise never settled");
            return error;
        }

        /// <summary>
        /// A push server on 127.0.0.1 that answers the client's control requests by cid: subscribing
        /// to "denied" is refused and to "silent" never answered, and handshakes while
        /// SilentHandshakes is set. Text that is not JSON (pongs) is
        /// handed to the test. (WebSocketSharp's own server loses a frame that arrives right after
        /// its handshake, which this client sends, so the server side uses System.Net.)
        /// </summary>
        private class PushServer : IDisposable
        {
            /// <summary>
            /// Contexts are kept so Drop can abort them; sockets are kept so Broadcast can reach
            /// every open connection.
            /// </summary>
            private readonly HttpListener _listener = new HttpListener();
            private readonly BlockingCollection<string> _fromClient;
            private readonly List<WebSocket> _sockets = new List<WebSocket>();
            private readonly List<HttpListenerContext> _contexts = new List<HttpListenerContext>();
            /// <summary>
            /// Volatile because the test thread sets it while receive threads read it.
            /// </summary>
            public volatile bool SilentHandshakes;

            public PushServer(string prefix, BlockingCollection<string> fromClient)
            {
                _fromClient = fromClient;
                _listener.Prefixes.Add(prefix);
                _listener.Start();
                // A background thread, so a blocked GetContext never keeps the test process alive.
                new Thread(Accept) { IsBackground = true }.Start();
            }

            public void Broadcast(string text)
            {
                // The lock stops Accept or Drop from changing the list while it is enumerated.
                lock (_sockets)
                {
                    foreach (var socket in _sockets)
                    {
                        Send(socket, text);
                    }
                }
            }

            /// <summary>
            /// Drops every connection without a close handshake, as a lost network does.
            /// </summary>
            public void Drop()
            {
                lock (_sockets)
                {
                    foreach (var context in _contexts)
                    {
                        context.Response.Abort();
                    }
                    _contexts.Clear();
                    // Clearing the list keeps later broadcasts off the aborted sockets.
                    _sockets.Clear();
                }
            }

            public void Dispose()
            {
                _listener.Close();
            }

            private void Accept()
            {
                try
                {
                    while (true)
                    {
                        // Blocks until a request arrives; once Dispose closes the listener it
                        // throws, which ends the loop through the catch below.
                        var context = _listener.GetContext();
                        // Listed before the handshake completes, so a Drop after the client has
                        // opened always finds it.
                        lock (_sockets)
                        {
                            _contexts.Add(context);
                        }
                        // Blocks this thread until the websocket handshake completes, so
                        // connections are accepted one at a time.
                        var socket = context.AcceptWebSocketAsync(null).Result.WebSocket;
                        lock (_sockets)
                        {
                            _sockets.Add(socket);
                        }
                        new Thread(() => Receive(socket)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception)
                {
                    // The listener was closed.
                }
            }

            private void Receive(WebSocket socket)
            {
                var buffer = new byte[65536];
                try
                {
                    while (socket.State == WebSocketState.Open)
                    {
                        var result = socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            // Locked like Send, so the close reply never overlaps a broadcast on
                            // the same socket.
                            lock (socket)
                            {
                                socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None).Wait();
                            }
                            return;
                        }
                        Answer(socket, Encoding.UTF8.GetString(buffer, 0, result.Count));
                    }
                }
                catch (Exception)
                {
                    // The client went away.
                }
            }

            private void Answer(WebSocket socket, string text)
            {
                // Non-JSON text, such as the client's pong, goes to the test's queue instead of
                // being parsed.
                if (!text.StartsWith("{"))
                {
                    _fromClient.Add(text);
                    return;
                }
                var request = JsonDocument.Parse(text).RootElement;
                // The request's cid comes back as rid, which is how the client matches an answer
                // to its request.
                var cid = request.GetProperty("cid").GetInt32();
                // Subscription requests carry the channel name as a string in data; a request with
                // no data gives null.
                var channel = request.TryGetProperty("data", out var data) ? data.GetString() : null;
                if (request.GetProperty("event").GetString() == "#handshake")
                {
                    // The handshake answer gives the client its id and a ping timeout of 60000.
                    if (!SilentHandshakes) Send(socket, "{\"rid\":" + cid + ",\"data\":{\"id\":\"client-1\",\"pingTimeout\":60000}}");
                }
                else if (channel == "denied")
                {
                    Send(socket, "{\"rid\":" + cid + ",\"error\":{\"message\":\"not allowed\",\"name\":\"Forbidden\"}}");
                }
                else if (channel != "silent")
                {
                    Send(socket, "{\"rid\":" + cid + "}");
                }
            }

            private static void Send(WebSocket socket, string text)
            {
                // A WebSocket allows one send at a time, and Broadcast on the test thread and
                // Answer on receive threads can send to the same socket at once.
                lock (socket)
                {
                    socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true,
                        CancellationToken.None).Wait();
                }
            }
        }

        /// <summary>
        /// The game's main thread: one thread running submitted actions in order.
        /// </summary>
        private class MainThread : IScheduler, IDisposable
        {
            private readonly BlockingCollection<Action> _actions = new BlockingCollection<Action>();
            private readonly Thread _thread;

            public MainThread()
            {
                _thread = new Thread(() =>
                {
                    // Runs actions in submission order; the loop ends once CompleteAdding is
                    // called and the queue is drained.
                    foreach (var action in _actions.GetConsumingEnumerable())
                    {
                        // A throwing action must not stop the thread; the test then times out.
                        try
                        {
                            action();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }) { IsBackground = true };
                _thread.Start();
            }

            public event Action<float> GameClock
            {
                // Subscribers are ignored, so the clock event is never raised.
                add { }
                remove { }
            }

            public bool IsMainThread
            {
                get { return Thread.CurrentThread == _thread; }
            }

            public void SubmitAction(Action action)
            {
                // Timers another test's services left running may still fire once this is disposed.
                try
                {
                    // After Dispose, Add throws InvalidOperationException, which is swallowed so a
                    // late timer cannot crash its thread.
                    _actions.Add(action);
                }
                catch (InvalidOperationException)
                {
                }
            }

            public void SubmitCoroutine(IEnumerator coroutine)
            {
                // Coroutines are not supported; a client that submits one gets this exception.
                throw new NotSupportedException();
            }

            public IPromise SubmitCoroutines(IEnumerable<IEnumerator> batch)
            {
                throw new NotSupportedException();
            }

            public void Dispose()
            {
                // Queued actions still run; the thread ends once the queue is empty.
                _actions.CompleteAdding();
            }
        }
    }
}
