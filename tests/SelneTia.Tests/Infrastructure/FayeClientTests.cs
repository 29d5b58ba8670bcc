using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using System.Threading;
using SelneTia.CyleBex.Infrastructure.Faye;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Infrastructure.Reconnect;
using StandIn.Server;
using UnityEngine.Core;
using Xunit;

namespace SelneTia.Tests.Infrastructure
{
    /// <summary>
    /// The push client as FayeService makes it, against the server stand-in, which holds a connect
    /// for 300 ms and advises so: the client's watchdog gives a connect twice that.
    /// </summary>
    [Collection("Engine")]
    public class FayeClientTests : IDisposable
    {
        private const int HoldMs = 300;
        private const string Channel = "/lobby";
        private readonly int _port = EngineLoop.FreePort();
        private StandInServer _server;
        private readonly IFayeClient _client;
        private int _handshakes;
        private int _received;

        public FayeClientTests()
        {
            // The client's deferred retries run on the scheduler, as CoreTechContext sets it.
            Engine.Reset();
            SelneTia.CyleBex.Infrastructure.Factory.Initialise(Scheduler.Instance);
            _server = StartServer();
            _client = Factory.Create(_server.BaseUrl + FayeEndpoint.Path);
            _client.TimeoutStrategy = new ExponentialEscalationStrategy(0.2, 1);
            _client.Connected += (sender, args) => Interlocked.Increment(ref _handshakes);
            _client.Subscribe(Channel, json => Interlocked.Increment(ref _received));
        }

        public void Dispose()
        {
            _client.Stop();
            _client.Dispose();
            _server.Stop();
            Engine.Reset();
        }

        private StandInServer StartServer([CallerFilePath] string here = "")
        {
            var server = new StandInServer(_port, Path.Combine(Path.GetDirectoryName(here), "../../../stubs/Server/data"));
            server.State.Settings["faye_timeout_ms"] = HoldMs;
            server.Start();
            return server;
        }

        [Fact]
        public void AReconnectLeavesOneWatchdogAndADroppedConnectionNone()
        {
            _client.Start();
            WaitForPush();

            // Stopped and started again: the new connection lives on, with no older watchdog
            // left to drop it (and make a third handshake).
            _client.Stop();
            _client.Start();
            EngineLoop.Frames(() => _handshakes == 2);
            WaitForPush();
            Thread.Sleep(6 * HoldMs);
            Assert.Equal(2, _handshakes);
            WaitForPush();

            // The server goes away and comes back: no watchdog fires on the failed connection,
            // and the client's retries connect it again.
            _server.Stop();
            EngineLoop.Frames(() => !_client.IsRunning);
            Thread.Sleep(6 * HoldMs);
            _server = StartServer();
            EngineLoop.Frames(() => _handshakes == 3);
            WaitForPush();

            // Stopped for good: no watchdog fires on the dropped connection.
            _client.Stop();
            EngineLoop.Frames(() => !_client.IsRunning);
            Thread.Sleep(6 * HoldMs);
            Assert.Equal(3, _handshakes);
            Assert.False(_client.IsRunning);
        }

        // A push on the channel, sent once the client has subscribed, reaches the client.
        private void WaitForPush()
        {
            var before = _received;
            EngineLoop.Frames(() => _server.Faye.Push(Channel, new JsonObject()) > 0);
            EngineLoop.Frames(() => _received > before);
        }
    }
}
